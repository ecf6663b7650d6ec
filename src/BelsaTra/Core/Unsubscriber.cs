/*
 * Disposable handle that Subscribe methods return. Disposing it removes its observer from the same
 * list it was given, so the subject stops notifying that observer. A null observer makes Dispose
 * do nothing.
 */
using System;
using System.Collections.Generic;

namespace BelsaTra.Core
{
    public sealed class Unsubscriber<T> : IDisposable
    {
        private readonly List<IObserver<T>> observers;
        private readonly IObserver<T> observer;

        public Unsubscriber(List<IObserver<T>> observers, IObserver<T> observer)
        {
            this.observers = observers;
            this.observer = observer;
        }

        public void Dispose()
        {
            if (observer != null)
            {
                observers.Remove(observer);
            }
        }
    }
}

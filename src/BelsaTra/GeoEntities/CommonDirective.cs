/*
 * Abstract base that gives directives an observer list. Subscribe adds an observer once and
 * returns an Unsubscriber over that same list. Derived classes call the protected Notify to push
 * themselves to every current subscriber.
 */
using System;
using System.Collections.Generic;
using BelsaTra.Core;
using DRARARO_Utils.Common;

namespace BelsaTra.GeoEntities
{
    abstract public class CommonDirective : IGeoEntity, IObservable<CommonDirective>
    {
        private readonly List<IObserver<CommonDirective>> observers = new List<IObserver<CommonDirective>>();

        #region IObservable<Directive> Members
        public IDisposable Subscribe(IObserver<CommonDirective> observer)
        {
            if (!observers.Contains(observer))
            {
                observers.Add(observer);
            }
            return new Unsubscriber<CommonDirective>(observers, observer);
        }
        #endregion

        protected void Notify()
        {
            foreach (var observer in observers)
            {
                observer.OnNext(this);
            }
        }

		public bool Deleted { get; set; }
	}
}

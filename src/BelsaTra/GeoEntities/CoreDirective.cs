/*
 * Interval directive with a top, a bottom and a fixed kind, which tells subscribers whenever
 * either bound really changes. The setters compare against Constants.Precision, so a change of
 * 0.0001 or less is ignored and sends nothing. Height is Top minus Bottom, so 12.5 and 10 give
 * 2.5. Dispose sends OnCompleted to each subscriber but leaves them in the list.
 */
using System;
using System.Collections.Generic;
using BelsaTra.Core;
using DRARARO_Utils.Common;

namespace BelsaTra.GeoEntities
{
    public class CoreDirective : IGeoEntity, IObservable<CoreDirective>, IDisposable
    {
        private readonly List<IObserver<CoreDirective>> observers = new List<IObserver<CoreDirective>>();
        private double bottom;
        private double top;

        /// <summary>
        /// Internal, so only this assembly can create instances, for example DirectiveFactory and
        /// subclasses such as CoreDirectiveNinthTugoPl. Setting the fields here sends no
        /// notification.
        /// </summary>
        internal CoreDirective(double top, double bottom, CoreDirectiveKind kind)
        {
            this.top = top;
            this.bottom = bottom;
            Kind = kind;
        }

        public CoreDirectiveKind Kind { get; private set; }

        public double Bottom
        {
            get { return bottom; }
            set
            {
                if (Math.Abs(bottom - value) > Constants.Precision)
                {
                    bottom = value;
                    Notify();
                }
            }
        }

        public double Top
        {
            get { return top; }
            set
            {
                if (Math.Abs(top - value) > Constants.Precision)
                {
                    top = value;
                    Notify();
                }
            }
        }

        public double Height
        {
            get { return Top - Bottom; }
        }

        /// <summary>
        /// An observer that is already subscribed is not added again, but every call still returns
        /// a new Unsubscriber for it.
        /// </summary>
        public IDisposable Subscribe(IObserver<CoreDirective> observer)
        {
            if (!observers.Contains(observer))
            {
                observers.Add(observer);
            }
            return new Unsubscriber<CoreDirective>(observers, observer);
        }

        public void Dispose()
        {
            foreach (var observer in observers)
            {
                observer.OnCompleted();
            }
        }

        private void Notify()
        {
            foreach (var observer in observers)
            {
                observer.OnNext(this);
            }
        }

		public bool Deleted { get; set; }
	}
}

/*
 * Abstract base for point samples at a depth. Each instance gets an id from a counter shared by
 * all sample kinds. Depth changes beyond Constants.Precision are pushed to subscribers. Dispose
 * signals OnCompleted to each subscriber without clearing the list.
 */
using System;
using System.Collections.Generic;
using BelsaTra.Core;
using DRARARO_Utils.Common;

namespace BelsaTra.GeoEntities
{
    public abstract class Sample : IGeoEntity, IObservable<Sample>, IDisposable
    {
        private readonly List<IObserver<Sample>> observers = new List<IObserver<Sample>>();
        private double depth;
        private static int id;
        /// <summary>
        /// The counter is static and shared by every subclass, so the first sample created gets 1
        /// and the next gets 2, whatever their kinds.
        /// </summary>
        private readonly int sampleId = ++id;

        protected Sample(double depth)
        {
            this.depth = depth;
        }

        public int Id
        {
            get { return sampleId; }
        }

        #region Члены интерфейса IObservable<Samples>

        public double Depth
        {
            get { return depth; }
            set
            {
                // Setting depth 5.0 to 5.00005 changes nothing and notifies no one.
                if (Math.Abs(depth - value) > Constants.Precision)
                {
                    depth = value;
                    Notify();
                }
            }
        }

        private void Notify()
        {
            foreach (var observer in observers)
            {
                observer.OnNext(this);
            }
        }

        /// <summary>
        /// An observer that is already subscribed is not added twice, but each call returns a new
        /// Unsubscriber for it.
        /// </summary>
        public IDisposable Subscribe(IObserver<Sample> observer)
        {
            if (!observers.Contains(observer))
            {
                observers.Add(observer);
            }
            return new Unsubscriber<Sample>(observers, observer);
        }

        #endregion

        #region IDisposable Members
        
        public void Dispose()
        {
            foreach (var observer in observers)
            {
                observer.OnCompleted();
            }
        }
        #endregion

        #region Члены интерфейса IGeoEntity

        public bool Deleted { get; set; }
        #endregion
    }
}

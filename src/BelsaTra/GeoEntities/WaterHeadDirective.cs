/*
 * Water-head interval directive with a top and a bottom. Each bound change beyond
 * Constants.Precision is sent through the inherited CommonDirective.Notify, so subscribers receive
 * it as a CommonDirective.
 */
using System;
using System.Collections.Generic;
using BelsaTra.Core;

namespace BelsaTra.GeoEntities
{
    public sealed class WaterHeadDirective : CommonDirective
    {
        private double top;
        private double bottom;
        private readonly List<IObserver<WaterHeadDirective>> observers = new List<IObserver<WaterHeadDirective>>();
        /// <summary>
        /// Internal, so instances come from DirectiveFactory.CreateWaterHeadDirective within this
        /// assembly. The fields are set directly, so construction sends no notification.
        /// </summary>
        internal WaterHeadDirective(double top, double bottom)
        {
            this.top = top;
            this.bottom = bottom;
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

        /// <summary>
        /// Top minus Bottom, so 8.2 and 6.0 give 2.2. The sign is not checked.
        /// </summary>
        public double Height { get { return Top - Bottom; } }
    }
}

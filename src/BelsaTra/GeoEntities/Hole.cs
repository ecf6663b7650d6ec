/*
 * Plain borehole position used in profile chains. X and Y are fixed by the constructor, or stay
 * zero with the parameterless one. Point builds a new System.Windows.Point from them on every
 * read. Depth, Z and Id can be set freely.
 */
using System.Windows;
using DRARARO_Utils.Common;

namespace BelsaTra.GeoEntities {
    public class Hole : IDeep {
        public Hole() {
            
        }

        public Hole(double x,double y) {
            X = x;
            Y = y;
        }

        

        /// <summary>
        /// Координаты скважины
        /// </summary>
        public Point Point { get { return new Point(X, Y); } }

        /// <summary>
        /// Глубина скважины
        /// </summary>
        public double Depth { get; set; }

        public double X { get; private set; }
        public double Y { get; private set; }
        public double Z { get; set; }
        
        #region IDeep Members

        public int Id { get; set; }
        
        #endregion
    }
}

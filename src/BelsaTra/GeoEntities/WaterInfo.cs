using BelsaTra.Core;
using System;

namespace BelsaTra.GeoEntities {
    /// <summary>
    /// Depth and CoordZ are stored separately, and nothing here keeps them consistent. Dates never
    /// assigned stay DateTime.MinValue.
    /// </summary>
    public class WaterInfo {


        /// <summary>
        /// Абс. глубина появления всех видов воды
        /// </summary>
        public double AppearanceDepth { get; set; }

        /// <summary>
        /// Абс. высота появления всех видов воды
        /// </summary>
        public double AppearanceCoordZ { get; set; }

        /// <summary>
        /// Дата первого вскрытия воды
        /// </summary>
        public DateTime AppearanceDate { get; set; }

        /// <summary>
        /// Абс. глубина установления всех видов воды
        /// </summary>
        public double FixingDepth { get; set; }

        /// <summary>
        /// Абс. высота установления всех видов воды
        /// </summary>
        public double FixingCoordZ { get; set; }

        /// <summary>
        /// Дата окончательного замера всех видов воды
        /// </summary>
        public DateTime FixingDate { get; set; }
    }
}

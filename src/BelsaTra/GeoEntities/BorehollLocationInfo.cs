namespace BelsaTra.GeoEntities {
    public class BorehollLocationInfo {
        public int Id { get; set; }
        public double CoordX { get; set; }
        public double CoordY { get; set; }

        /// <summary>
        ///  - [Top(0); Bottom(1); ]
        /// </summary>
        public int Kind { get; set; }

        /// <summary>
        /// Текст абс.отметки Zуст (4 поля)
        /// </summary>
        public string Description { get; set; }

        public string CoordZDescription { get; set; }
    }
}

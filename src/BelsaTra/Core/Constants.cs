namespace BelsaTra.Core
{
    public static class Constants
    {
        /// <summary>
        /// Точность сравнения вещественных чисел
        /// </summary>
        public static double Precision { get { return 0.0001; } }
    }
}

namespace BelsaTra.GeoEntities
{
    /// <summary>
    /// Некий геологический объект, размещенный на определенной глубине
    /// </summary>
    public interface IDeep
    {
        /// <summary>
        /// Only read through this interface. Implementers may add a setter.
        /// </summary>
        double Depth { get; }
    }
}

using DRARARO_Utils.Common;
namespace BelsaTra.GeoEntities
{
    /// <summary>
    /// Интерфейс некоего геоэлемента
    /// </summary>
    public interface IExtensive : IGeoEntity, IDeep
    {
        /// <summary>
        /// Together with Depth this gives an interval: where it starts and how thick it is.
        /// </summary>
        double Height { get; }
    }
}

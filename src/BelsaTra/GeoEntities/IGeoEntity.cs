using DRARARO_Utils.Common;

namespace BelsaTra.GeoEntities
{
	/// <summary>
	/// Интерфейс некоего геологического объекта
	/// (чаще всего используется в связке с {@link IReflectiveVisitable} в классах {@link IVolumeChangeVisitor})
	/// </summary>
	public interface IGeoEntity : IReflectiveVisitable
	{
		/// <summary>
		/// Удалён
		/// </summary>
		bool Deleted { get; }
	}
}

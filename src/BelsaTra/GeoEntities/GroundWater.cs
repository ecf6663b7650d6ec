using System;
using DRARARO_Utils.Common;

namespace BelsaTra.GeoEntities
{
    /// <summary>
    /// Подземная вода.
    /// </summary>
    public sealed class GroundWater: IExtensive, IGeoEntity, IReflectiveVisitable, IDeep, IObservable<GroundWater>, IDisposable
    {
        /// <summary>
        /// Высота.
        /// </summary>
        public double Height { get { return Depth; } }

        /// <summary>
        /// Гдубина.
        /// </summary>
        public double Depth { get; set; }

        #region Implement IExtensive interface

        public IDisposable Subscribe(IObserver<GroundWater> observer)
        {
            return this; // Наблюдантелей не предусмотрено — ничо не делаем.
        }

        public void Dispose()
        {}
        #endregion // Implement IExtensive interface

        #region Implement IReflectiveVisitable interface
        /// <summary>
        /// Признак удаления.
        /// </summary>
        public bool Deleted
        {
            get;set;
        }

        /// <summary>
        /// Дата замера уровня воды.
        /// </summary>
        public string MeasuringDate { get; set; }

        #endregion // Implement IReflectiveVisitable interface
    }
}

using System;
using DRARARO_Utils.Common;

namespace BelsaTra.GeoEntities
{
    /// <summary>
    /// Геоэлемент
    /// </summary>
    public sealed class GeoElement : IExtensive, IObservable<GeoElement>, IDisposable
    {
        /// <summary>
        /// Static counter shared by all elements and never reset. Pre-increment makes the first Id
        /// 1.
        /// </summary>
        private static int id;

        /// <summary>
        /// Геологический возраст
        /// </summary>
        public string GeoAge { get; private set; }

        /// <summary>
        /// Уникальный идентификатор геоэлемента
        /// </summary>
        public int Id { get; private set; }

        /// <summary>
        /// Each new element takes the next Id, even when geoAge matches an existing one.
        /// </summary>
        public GeoElement(string geoAge)
        {
            Id = ++id;
            GeoAge = geoAge;
        }



        #region Члены интерфейса IExtensive

        /// <summary>
        /// Мощность ГЭЭ (в метрах)
        /// </summary>
        public double Height { get; set; }

        /// <summary>
        /// Начало ГЭЭ (в метрах от поверхности земли)
        /// </summary>
        public double Depth { get; set; }
        #endregion

        #region IObservable<GeoElement> Members
        /// <summary>
        /// The observer is not kept, and the element itself is returned as the handle.
        /// </summary>
        public IDisposable Subscribe(IObserver<GeoElement> observer)
        {
            return this;
        }
        #endregion

        #region IDisposable Members
        public void Dispose()
        {
        }
        #endregion

        #region Члены интерфейса IGeoEntity

        public bool Deleted { get; set; }
        #endregion
    }

}

using System;
using System.Drawing;
using DRARARO_Utils;

namespace BelsaTra.GeoEntities
{
    /// <summary>
    /// Класс описывающий ИГЭ. Но к классу ИГЭ можно добавить сведения об индексе, мощности и т.п. для того чтобы получить рабочий класс.
    /// лучше сделать рабочий за классом ИГЭ и ссылаться на эти данные
    /// </summary>
    public sealed class GeoEge : IEntity
    {
        #region Поля
        /// <summary>
        /// Nullable so that "never set" can be told apart from any assigned value, including 0.
        /// </summary>
        private int? id;
        #endregion

        #region Свойства
        public int Id 
        { 
            // Reads 0 while unset.
            get { if (!id.HasValue) return 0; else return id.Value; } 
            set 
            {
                // The id can be assigned only once, even with the same value or 0. A second set
                // throws.
                if (id.HasValue) throw new InvalidOperationException("Try second init geoege");
                id = value; 
            }
        }
        /// <summary>
        /// Штриховки
        /// </summary>
        public string Patterns {get;set;}
        /// <summary>
        /// Цвет описывающий грунт
        /// </summary>
        public Color Color { get; set; }
        /// <summary>
        /// Геологический возраст грунта, из кода грунта
        /// </summary>
        public string GeoAge { get;set;}
        /// <summary>
        /// Номер ИГЭ.
        /// </summary>
        public string NumberEGE { get; set; }
        /// <summary>
        /// Глобальное свойство
        /// </summary>
        public static GeoEge Empty
        {
            // Returns a new instance on each call with the id unset, so callers may assign it
            // once.
            get { return new GeoEge {Color = Color.Transparent, Patterns = string.Empty, GeoAge = string.Empty, NumberEGE = string.Empty}; }
        }

        #endregion
        #region Методы
        public GeoEge Clone()
        {
            // Copies the field directly, bypassing the setter, so the clone keeps the id and
            // cannot be given another.
            return new GeoEge { Color= Color, Patterns = Patterns, GeoAge = GeoAge, NumberEGE = NumberEGE, id = id };

        }

        public override string ToString()
        {
            // Null strings print as empty.
            return string.Format("Id={0}, Age={1}, NumberEge={2}, Patterns={3}, Color={4}", 
                Id, 
                GeoAge == null ? "" : GeoAge, 
                NumberEGE == null ? "" : NumberEGE,
                Patterns == null ? "" : Patterns,
                Color.ToString());

        } 
        #endregion
    }
}

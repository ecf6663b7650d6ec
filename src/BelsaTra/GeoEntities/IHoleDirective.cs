namespace BelsaTra.GeoEntities {
    /// <summary>
    /// Директива скважины
    /// </summary>
    public interface IHoleDirective {

        /// <summary>
        ///  Порядковый номер директивы
        /// </summary>
        int DirectiveNumber { get; }

        /// <summary>
        ///  Верх директивы (абсолютная глубина)
        /// </summary>
        double Top { get; }

        /// <summary>
        ///  Низ директивы (абсолютная глубина)
        /// </summary>
        double Bottom { get; }

        /// <summary>
        /// Содержимое текста координационной директивы
        /// </summary>
        string DirectiveText { get; }
    }
}

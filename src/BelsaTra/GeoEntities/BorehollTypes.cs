using System;

namespace BelsaTra.GeoEntities
{
    /// <summary>
    /// Типы скважин и производных объектов
    /// </summary>
    [FlagsAttribute]
    public enum BorehollTypes
    {
        /// <summary>
        /// фондовая скважина
        /// </summary>
        Fond = 0,

        /// <summary>
        /// каротажная скважина
        /// </summary>
        Work = 1,

        /// <summary>
        /// макетная скважина
        /// </summary>
        Dummy = 2,

        Boreholl = 4,

        /// <summary>
        /// простая скважина
        /// </summary>
        Simple = 8,

        /// <summary>
        /// простая геотехнической скважина
        /// </summary>
        GeoTech = 16,

        /// <summary>
        /// геотехническая статического зондирования
        /// </summary>
        Static = 32,

        /// <summary>
        /// геотехническая динамического зондирования
        /// </summary>
        Dynamic = 64,

        /// <summary>
        /// 124 = 4 + 8 + 16 + 32 + 64. It leaves out Work (1) and Dummy (2).
        /// </summary>
        AllKinds = 124
    }
}

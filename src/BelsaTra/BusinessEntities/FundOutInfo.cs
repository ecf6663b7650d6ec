using System;
using System.Collections.Generic;
using DRARARO_Utils;
using DRARARO_Utils.MapServices;

namespace BelsaTra.BusinessEntities
{
    public sealed class FundOutInfo
    {
        public int Id { get; set; }
        /// <summary>
        /// Адрес объекта запроса.
        /// </summary>
        public string Address { get; set; }
        /// <summary>
        /// Номер запроса.
        /// </summary>
        public string ReqNumber { get; set; }
        /// <summary>
        /// Номер/год - т.е. номер + дата формирования договора.
        /// </summary>
        public string ReqNumberWithDate { get { return ReqNumber + "-" + ReqDate.ToString("yy"); } }
        /// <summary>
        /// Дата запроса на фондовый отвод.
        /// </summary>
        public DateTime ReqDate { get; set; }
        /// <summary>
        /// Идентификаторы скважин.
        /// </summary>
        public List<int> HoleIds { get; set; }
        /// <summary>
        /// Местоположение объекта запроса.
        /// </summary>
        public string Outline { get; set; }
        /// <summary>
        /// Текущий статус фондового отвода.
        /// </summary>
        public Consts.ProcessingStatus ProcessingStatus { get; set; }
        /// <summary>
        /// Extents
        /// </summary>
        public Bounds FundOutRectangle { get; set; }
    }
}

using DRARARO_Utils;
using System;
using BelsaTra.GeoEntities;

namespace BelsaTra.BusinessEntities {
    /// <summary>
    /// Plain data holder for an acceptance act. Strings are null and AcceptanceDate is
    /// DateTime.MinValue until they are set; OrdId defaults to 0.
    /// </summary>
    public class AcceptanceInfo {

        /// <summary>
        /// Номер акта приема-передачи
        /// </summary>
        public string ActNumber { get; set; }

        /// <summary>
        /// Плательщик организации (получатель итоговых материалов)
        /// </summary>
        public string ReceivingOrganization { get; set; }

        /// <summary>
        /// Плательщик пользователь (получатель итоговых материалов) Ф.И.О.
        /// </summary>
        public string ReceivingUser { get; set; }

        /// <summary>
        /// Подрядчик организация (сдающий итоговые материалы)
        /// </summary>
        public string SendingOrganization { get; set; }

        /// <summary>
        /// Подрядчик пользователь  (сдающий итоговые материалы) Ф.И.О.
        /// </summary>
        public string SendingUser { get; set; }

        /// <summary>
        /// Дата подписания акта приема-передачи
        /// </summary>
        public DateTime AcceptanceDate { get; set; }

        /// <summary>
        /// Идентификатор заказа к которому привязывается акт приема-передачи
        /// </summary>
        public int OrdId { get; set; }

    }
}

using DRARARO_Utils;
using System;
using BelsaTra.GeoEntities;

namespace BelsaTra.BusinessEntities
{
	/// <summary>
	/// Plain data holder for an inventory order. Unset strings stay null.
	/// </summary>
	public class InventoryInfo
	{
		/// <summary>
		/// Номер приказа
		/// </summary>
		public string OrderPermNum { get; set; }

		/// <summary>
		///  Адрес проектируемого объекта
		/// </summary>
	
        public string Address { get; set; }

		/// <summary>
		/// Идентификатор приказа для дальнейшего построения инвентаризаций
		/// </summary>
		public int OrderId { get; set; }

        /// <summary>
        /// Plain int, so no range of values is enforced here.
        /// </summary>
        public int OrderType { get; set; }

		/// <summary>
		/// Ф.И.О. исполнителя для тех loc рабочих преписок, которые разбиты на участки
		/// </summary>
		public string OrderExecutorName { get; set; }

		/// <summary>
		/// Номер инвентаризационной ведомости. Делается только для тех loc рабочих преписок, которые разбиты на участки
		/// </summary>
		public string OrderInvNum { get; set; }

	    /// <summary>
	    /// Stays DateTime.MinValue when never assigned.
	    /// </summary>
	    public DateTime OrderDate { get; set; }
	}
}

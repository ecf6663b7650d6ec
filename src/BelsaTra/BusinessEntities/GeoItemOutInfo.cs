/*
 * Two plain data holders with the same shape: an id, a list of related ids, an outline string, a
 * processing status and a bounding rectangle.
 */
namespace BelsaTra.BusinessEntities
{
	#region

	using System.Collections.Generic;
	using static DRARARO_Utils.Consts;
	using DRARARO_Utils.MapServices;

	#endregion

	public class FundOutGeoItemInfo
	{
		public int Id { get; set; }
		public List<int> HoleIds { get; set; }
		public string Outline { get; set; }
		public ProcessingStatus ProcessingStatus { get; set; }
		public Bounds FundOutRectangle { get; set; }
	}

	public class FundOutPlanshetInfo
	{
		public int Id { get; set; }
		/// <summary>
		/// These ids are strings, whereas FundOutGeoItemInfo keeps its HoleIds as integers.
		/// </summary>
		public List<string> PlanshetIds { get; set; }
		public string Outline { get; set; }
		public ProcessingStatus ProcessingStatus { get; set; }
		public Bounds FundOutRectangle { get; set; }
	}
}

/*
 * Plain data holders with no behaviour; AreaObjectInfo keeps every value, dates included, as a
 * public string field rather than a property.
 */
namespace BelsaTra.GeoItemEntities
{
	public class AreaObjectInfo		
	{
		public string OR_ID;
		public string OR_GML;
		public string ORDER_PERM_NUM;
		public string ORG_NAME;
		public string TP_DATE;
		public string TP_CHECKER;		
	}
	
	public class GeoItemOrderResultInfo
	{
		public int GeoItemId { get; set; }
		public int? OrderResultId { get; set; }
		public string OnSearchInfo { get; set; }
	}
}

/*
 * Links a borehole id to an optional order result id and search text.
 */
namespace BelsaTra.GeoEntities
{
    public class BorehollOrderResultInfo
    {
        public int BorehollId { get; set; }

        public int? OrderResultId { get; set; }

        public string OnSearchInfo { get; set; }
    }
}

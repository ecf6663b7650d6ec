/*
 * Sample kind with no extra state, created through DirectiveFactory.CreateWaterSample.
 */
using DRARARO_Utils.Common;

namespace BelsaTra.GeoEntities
{
    public class WaterSample : Sample
    {
        internal WaterSample(double depth) : base(depth)
        {

        }
    }
}

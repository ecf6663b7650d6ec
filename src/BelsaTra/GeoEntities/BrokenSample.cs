/*
 * Sample kind with no extra state, created through DirectiveFactory.CreateBrokenSample.
 */
using DRARARO_Utils.Common;

namespace BelsaTra.GeoEntities
{
    public class BrokenSample : Sample
    {
        internal BrokenSample(double depth) : base(depth)
        {
        }
    }
}

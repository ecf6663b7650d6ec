/*
 * Sample kind with no extra state, created through DirectiveFactory.CreatePhysicalSample.
 */
using DRARARO_Utils.Common;

namespace BelsaTra.GeoEntities
{
    public class PhysicalSample : Sample
    {
        internal PhysicalSample(double depth) : base(depth)
        {
        }
    }
}

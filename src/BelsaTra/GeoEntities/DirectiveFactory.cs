/*
 * Internal creation point for directives and samples. Each method passes its arguments straight to
 * the matching internal constructor.
 */
using BelsaTra.GeoEntities;

namespace BelsaTra.GeoEntities
{
    static class DirectiveFactory
    {
        internal static CoreDirective CreateCoreDirective(double top, double bottom, CoreDirectiveKind kind)
        {
            // Only NinthTugoPl has its own subclass; every other kind becomes a plain
            // CoreDirective carrying that kind.
            if (kind == CoreDirectiveKind.NinthTugoPl)
                return new CoreDirectiveNinthTugoPl(top, bottom);
            return new CoreDirective(top, bottom, kind);
        }

        internal static WaterHeadDirective CreateWaterHeadDirective(double top, double bottom)
        {
            return new WaterHeadDirective(top, bottom);
        }

        internal static PhysicalSample CreatePhysicalSample(double depth)
        {
            return new PhysicalSample(depth);
        }

        internal static BrokenSample CreateBrokenSample(double depth)
        {
            return new BrokenSample(depth);
        }

        internal static WaterSample CreateWaterSample(double depth)
        {
            return new WaterSample(depth);
        }
    }
}

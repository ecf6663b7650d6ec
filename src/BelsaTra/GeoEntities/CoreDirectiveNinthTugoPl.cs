/*
 * CoreDirective with its kind fixed to NinthTugoPl; DirectiveFactory returns this class for that
 * kind.
 */
namespace BelsaTra.GeoEntities
{
	public sealed class  CoreDirectiveNinthTugoPl : CoreDirective
	{
		public CoreDirectiveNinthTugoPl(double top, double bottom) : base(top, bottom, CoreDirectiveKind.NinthTugoPl)
		{
		}
	}
}

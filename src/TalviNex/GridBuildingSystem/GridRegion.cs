/*
 * Three grid regions with single-bit values 1, 2 and 4; there is no Flags attribute, and
 * default(GridRegion) is 0, which matches no member.
 */
namespace TalviNex.GridBuildingSystem
{
	public enum GridRegion
	{
		Rug		= 1,
		Ground	= 2,
		Wall	= 4,
	}
}

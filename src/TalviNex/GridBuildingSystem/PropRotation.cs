/*
 * Four prop facings as single bits 1, 2, 4 and 8; 0 is not a named member, so
 * default(PropRotation) matches no facing.
 */
namespace TalviNex.GridBuildingSystem
{
	public enum PropRotation
	{
		Front	= 1,
		Right	= 2,
		Back	= 4,
		Left	= 8,
	}
}

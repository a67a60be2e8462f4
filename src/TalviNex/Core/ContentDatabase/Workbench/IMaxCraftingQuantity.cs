/*
 * Exposes a maximum crafting quantity; MovedFrom lets Unity resolve serialized data that names
 * this type under the TalviNex.Core.ContentDatabase.Manufacture namespace.
 */
using UnityEngine.Scripting.APIUpdating;

namespace TalviNex.Core.ContentDatabase.Workbench
{
	[MovedFrom(true, "TalviNex.Core.ContentDatabase.Manufacture", null, "IMaxCraftingQuantity")]
	public interface IMaxCraftingQuantity
	{
		int MaxCraftingQuantity { get; }
	}
}

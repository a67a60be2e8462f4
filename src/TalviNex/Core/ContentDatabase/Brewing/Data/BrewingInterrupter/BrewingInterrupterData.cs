/*
 * Abstract ScriptableObject base for brewing interrupter assets, carrying one inspector-set type
 * that selects one of three phase kinds.
 */
using UnityEngine;

namespace TalviNex.Core.ContentDatabase.Brewing.Data.BrewingInterrupter
{
	public abstract class BrewingInterrupterData : ScriptableObject
	{
		/// <summary>
		/// The serialized backing field makes Type editable in the inspector while code can only
		/// read it.
		/// </summary>
		[field: SerializeField]
		public InterrupterType Type { get; private set; }

		public enum InterrupterType
		{
			FireControl,
			LadleStir,
			IngredientSelect,
		}
	}
}

/*
 * Concrete subclass of the abstract interrupter asset with no members of its own, so it can be
 * instantiated.
 */
using UnityEngine;

namespace TalviNex.Core.ContentDatabase.Brewing.Data.BrewingInterrupter
{
	public class TestInterrupter1Data : BrewingInterrupterData
	{ }
}

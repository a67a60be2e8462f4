/*
 * Exposes a working speed and an animation speed; MovedFrom maps serialized references that name
 * this type under the TalviNex.Core.ContentDatabase.Manufacture namespace.
 */
using UnityEngine.Scripting.APIUpdating;

namespace TalviNex.Core.ContentDatabase.Workbench
{
	[MovedFrom(true, "TalviNex.Core.ContentDatabase.Manufacture", null, "IWorkingSpeed")]
	public interface IWorkingSpeed
	{
		float WorkingSpeed { get; }
		float AnimationSpeed { get; }
	}
}

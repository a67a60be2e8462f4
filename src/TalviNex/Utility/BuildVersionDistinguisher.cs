using UnityEngine;

/// <summary>
/// Using <see cref="Application"/>.<see cref="Application.version"/>. <br/>
/// Check Player | Settings.<see cref="PlayerSettings.bundleVersion"/> for value.
/// </summary>
namespace TalviNex.Utility
{
	public static class BuildVersionDistinguisher
	{
		/// <summary>
		/// Returns true when the version contains 'b'.
		/// </summary>
		public static bool CheckIfVersionIsBeta() => CheckTargetBuildVersion("b");

		/// <summary>
		/// Plain substring test: a 'b' anywhere in Application.version counts, e.g. "1.2.0b3".
		/// </summary>
		private static bool CheckTargetBuildVersion(string versionIdentifier)
			=> Application.version.Contains(versionIdentifier);
	}
}

using GameplayIngredients;

using static TalviNex.LuaUtility;

using Luna.Support;

using TalviNex.StatsAndAchievement;

using UnityEngine;

namespace TalviNex
{
	/// <summary>
	/// StatsAndAchievement 관련 로직을 담당하는 Lua 함수들.
	/// </summary>
	internal static class StatsAndAchievementLuaFunctions
	{
		/// <summary>
		/// Looked up again on every access, so these functions keep working if the manager is
		/// created or replaced after startup.
		/// </summary>
		private static StatsAndAchievementManager _manager => Manager.Get<StatsAndAchievementManager>();

		/// <summary>
		/// 주어진 id의 통계 정보가 int 형인 경우, 현재 유저가 간직한 정보를 가져옵니다.
		/// </summary>
		/// <param name="id">UGS 통계 정보의 ID</param>
		[LuaMethod]
		private static int? GetUserIntStat(string id)
		{
			// Returns null to Lua when no manager is registered, so scripts must handle a missing
			// value as well as a number.
			return _manager?.GetIntStat(id);
		}

		/// <summary>
		/// 주어진 id의 통계 정보가 float 형인 경우, 현재 유저가 간직한 정보를 가져옵니다.
		/// </summary>
		/// <param name="id">UGS 통계 정보의 ID</param>
		[LuaMethod]
		private static float? GetUserFloatStat(string id)
		{
			// Same as the int getter: null when no manager is registered.
			return _manager?.GetFloatStat(id);
		}

		/// <summary>
		/// 주어진 id의 통계 정보가 int 형인 경우, 주어진 만큼 유저의 정보를 변경합니다.
		/// </summary>
		/// <param name="id">UGS 통계 정보의 ID</param>
		/// <param name="value">추가/감소 할 수치, int 형으로 들어감</param>
		[LuaMethod]
		private static void AdjustUserIntStat(string id, float value)
		{
			// Lua numbers arrive as float, so they are rounded to the nearest int here, e.g. 2.6
			// becomes 3 and -1.4 becomes -1.
			_manager?.AdjustIntStat(id, Mathf.RoundToInt(value), null);
		}

		/// <summary>
		/// 주어진 id의 통계 정보가 float 형인 경우, 주어진 만큼 유저의 정보를 변경합니다.
		/// </summary>
		/// <param name="id">UGS 통계 정보의 ID</param>
		/// <param name="value">추가/감소 할 수치, float 형으로 들어감</param>
		[LuaMethod]
		private static void AdjustUserFloatStat(string id, float value)
		{
			// Passes the float on unchanged; the null third argument is passed the same way as in
			// the int version.
			_manager?.AdjustFloatStat(id, value, null);
		}

		/// <summary>
		/// 주어진 업적 ID의 달성 상태를 확인합니다.
		/// </summary>
		/// <param name="id">UGS 업적 ID</param>
		[LuaMethod]
		private static bool? CheckUserAchievementAchieved(string id)
		{
			// Null rather than false when the manager is missing, so a plain truthiness test in
			// Lua treats both as not achieved.
			return _manager?.IsAchieved(id);
		}

		/// <summary>
		/// 현재 유저가 주어진 업적을 달성한 것으로 변경합니다.
		/// </summary>
		/// <param name="id">UGS 업적 ID</param>
		[LuaMethod]
		private static void UnlockUserAchievement(string id)
		{
			// Silently does nothing when no manager is registered.
			_manager?.UnlockAchievement(id);
		}
	}
}

/*
 * Abstract ScriptableObject base for every brewing phase asset, holding the interrupter timing
 * values and a per-difficulty interrupter probability. Subclasses add their phase-specific tuning,
 * and callers read the probability through GetInterrupterOccurProbability rather than the private
 * dictionary.
 */
using NaughtyAttributes;
using TalviNex.Core.ContentDatabase.Brewing.Data;
using UnityEngine;

namespace TalviNex.Core.ContentDatabase.Brewing.Data.BrewingPhase
{
	public abstract class BrewingPhaseData : ScriptableObject
	{
		[field: SerializeField, Label("방해 시작 시간")]
		[field: BoxGroup("기본 데이터")]
		public float InterrupterStartTime { get; private set; }

		[field: SerializeField, Label("방해 시행 확률 검사 간격")]
		[field: BoxGroup("기본 데이터")]
		public float InterrupterCheckCycle { get; private set; }

		[field: SerializeField, Label("방해 쿨타임")]
		[field: BoxGroup("기본 데이터")]
		public float InterrupterCooldown { get; private set; }

		[SerializeField, Label("방해 요소 발생 확률")]
		[BoxGroup("기본 데이터")]
		private SerializableDictionary<BrewingDifficulty, float>
			_interrupterOccurProbability;

		protected BrewingPhaseData() { }

		/// <summary>
		/// A difficulty with no entry yields 0 rather than an error; for example, if only Level1 is
		/// set to 0.3, Level4 returns 0f, so interrupters would never occur at that difficulty.
		/// </summary>
		public float GetInterrupterOccurProbability(BrewingDifficulty difficulty)
		{
			if (_interrupterOccurProbability.TryGetValue(difficulty, out float p))
			{
				return p;
			}
			else
			{
				return 0f;
			}
		}
	}
}

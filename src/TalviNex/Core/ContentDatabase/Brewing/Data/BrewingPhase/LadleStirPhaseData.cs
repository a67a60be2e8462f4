/*
 * Inspector-tunable settings for the ladle-stir brewing phase, created as an asset from the
 * TalviNex create menu. Shared values set the success hold time and the score lost per second. The
 * button-mashing, whirlpool and stop-stirring interrupters each have their own values, and
 * per-difficulty weights and invincible times sit in a dictionary keyed by BrewingDifficulty.
 */
using System;
using System.Collections.Generic;
using NaughtyAttributes;
using TalviNex.Core.ContentDatabase.Brewing.Data;
using UnityEngine;

namespace TalviNex.Core.ContentDatabase.Brewing.Data.BrewingPhase
{
	[Serializable]
	[CreateAssetMenu(
		menuName = "TalviNex/Brewing/BrewingPhase/LadleStirPhaseData"
	)]
	public class LadleStirPhaseData : BrewingPhaseData
	{
		#region 공통 데이터

		[field: SerializeField, Label("정답 유지 시간")]
		[field: BoxGroup("공통 데이터")]
		public float TimeToSuccess { get; private set; }

		[field: SerializeField, Label("초당 감소 점수")]
		[field: BoxGroup("공통 데이터")]
		public float ScoreDecreaseAmountPerSecond { get; private set; }

		#endregion

		/// <summary>
		/// An int count of presses, unlike the float durations around it.
		/// </summary>
		[field: SerializeField, Label("버튼 연타 횟수")]
		[field: BoxGroup("버튼 연타 방해 요소 데이터")]
		public int ButtonMashing_HitCount { get; private set; }

		[field: SerializeField, Label("지속 시간")]
		[field: BoxGroup("소용돌이 방해 요소 데이터")]
		public float Whirlpool_Duration { get; private set; }

		/// <summary>
		/// StopStirring has two separate times: this one and a second time, read below, for how
		/// long the stopped state is held.
		/// </summary>
		[field: SerializeField, Label("지속 시간")]
		[field: BoxGroup("젓기 멈춤 방해 요소 데이터")]
		public float StopStirring_Duration { get; private set; }

		[field: SerializeField, Label("멈춤 후 지속 시간")]
		[field: BoxGroup("젓기 멈춤 방해 요소 데이터")]
		public float StopStirring_KeepStopStateDuration { get; private set; }

		/// <summary>
		/// A difficulty without an entry has no fallback value, so each difficulty a caller uses
		/// needs one.
		/// </summary>
		[SerializeField, Label("방해 요소 데이터")]
		[BoxGroup("난이도 별 데이터")]
		private SerializableDictionary<BrewingDifficulty, DifficultyDependentData>
			_difficultyDependentData;

		/// <summary>
		/// Exposes the serialized dictionary itself, typed as read-only.
		/// </summary>
		public IReadOnlyDictionary<BrewingDifficulty, DifficultyDependentData>
			DifficultyDependent => _difficultyDependentData;

		/// <summary>
		/// Per-difficulty weight and invincible time for each of the three ladle interrupters;
		/// AllowNesting makes the NaughtyAttributes labels show inside dictionary values.
		/// </summary>
		[Serializable]
		public class DifficultyDependentData
		{
			[field: SerializeField, Label("버튼 연타 방해 요소 가중치"), AllowNesting]
			public float ButtonMashing_InterrupterWeight { get; private set; }

			[field: SerializeField, Label("소용돌이 방해 요소 가중치"), AllowNesting]
			public float Whirlpool_InterrupterWeight { get; private set; }

			[field: SerializeField, Label("젓기 멈춤 방해 요소 가중치"), AllowNesting]
			public float StopStirring_InterrupterWeight { get; private set; }

			[field: SerializeField, Label("버튼 연타 방해 요소 무적 시간"), Space, AllowNesting]
			public float ButtonMashing_InvincibleTime { get; private set; }

			[field: SerializeField, Label("소용돌이 방해 요소 무적 시간"), AllowNesting]
			public float Whirlpool_InvincibleTime { get; private set; }

			[field: SerializeField, Label("젓기 멈춤 방해 요소 무적 시간"), AllowNesting]
			public float StopStirring_InvincibleTime { get; private set; }
		}
	}
}

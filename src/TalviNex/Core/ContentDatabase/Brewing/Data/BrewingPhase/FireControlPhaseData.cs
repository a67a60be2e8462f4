/*
 * Inspector-tunable settings for the fire-control brewing phase, created as an asset from the
 * TalviNex create menu. Shared values cover the success hold time, the score lost per second, and
 * the cursor's initial speed, maximum speed and acceleration. Per-difficulty interrupter weights
 * and invincible times sit in a dictionary keyed by BrewingDifficulty, and the heated pot, smoke
 * and number-change interrupters each have their own duration values. Private setters make all of
 * these read-only to code, and the interrupter timing and probability come from BrewingPhaseData.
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
		menuName = "TalviNex/Brewing/BrewingPhase/FireControlPhaseData"
	)]
	public class FireControlPhaseData : BrewingPhaseData
	{
		#region 공통 데이터

		[field: SerializeField, Label("정답 유지 시간")]
		[field: BoxGroup("공통 데이터")]
		public float TimeToSuccess { get; private set; }

		[field: SerializeField, Label("초당 감소 점수")]
		[field: BoxGroup("공통 데이터")]
		public float ScoreDecreaseAmountPerSecond { get; private set; }

		/// <summary>
		/// Per its tooltip, this is the time the cursor takes to cross the gauge from 0 to 100, not
		/// a rate, unlike CursorSpeed.
		/// </summary>
		[field: SerializeField, Label("초기 커서 속도")]
		[field: BoxGroup("공통 데이터")]
		[field: Tooltip("커서가 게이지 0에서 100까지 도달하는데 걸리는 시간을 입력해주세요.")]
		public float InitialCursorSpeed { get; private set; }

		/// <summary>
		/// Measured on a 0 to 1 gauge, so 0.5 means half the gauge is covered each second.
		/// </summary>
		[field: SerializeField, Label("커서 최대 속도")]
		[field: BoxGroup("공통 데이터")]
		[field: Tooltip("(게이지 값을 0 ~ 1로 두었을 때) 1초에 게이지 값이 증가하는 속도 값을 입력해주세요.")]
		public float CursorSpeed { get; private set; }

		/// <summary>
		/// Uses the same unit as CursorSpeed and is added each second; for example, 0.1 raises the
		/// speed from 0.2 to 0.5 over three seconds.
		/// </summary>
		[field: SerializeField, Label("커서 가속도")]
		[field: BoxGroup("공통 데이터")]
		[field: Tooltip("초당 증가할 커서 가속도를 입력해주세요. (커서 최대 속도와 같은 단위)")]
		public float CursorAccelerationAmount { get; private set; }

		#endregion

		/// <summary>
		/// There is no zero fallback for a missing difficulty here, unlike the base probability
		/// lookup, so every difficulty a caller uses needs an entry.
		/// </summary>
		[SerializeField, Label("방해 요소 데이터")]
		[BoxGroup("난이도 별 데이터")]
		private SerializableDictionary<BrewingDifficulty, DifficultyDependentData>
			_difficultyDependentData;

		#region 개별 방해 요소 데이터

		[field: SerializeField, Label("지속 시간")]
		[field: BoxGroup("달궈진 솥 방해 요소 데이터")]
		public float HeatedPot_Duration { get; private set; }

		/// <summary>
		/// The 1.25 initializer applies only to newly created assets; a value already serialized in
		/// an asset overrides it.
		/// </summary>
		[field: SerializeField, Label("커서 움직임 가중치")]
		[field: BoxGroup("달궈진 솥 방해 요소 데이터")]
		public float HeatedPot_CursorSensitivity { get; private set; } = 1.25f;

		[field: SerializeField, Label("지속 시간")]
		[field: BoxGroup("연기 방해 요소 데이터")]
		public float Smoke_Duration { get; private set; }

		/// <summary>
		/// Its inspector label describes a warning period before the number change, not a duration
		/// like the other _Duration fields.
		/// </summary>
		[field: SerializeField, Label("전조 증상 시간")]
		[field: BoxGroup("영역 변경 요소 데이터")]
		public float ChangeNumber_Duration { get; private set; }

		#endregion

		/// <summary>
		/// Returns the serialized dictionary itself, typed as read-only for callers.
		/// </summary>
		public IReadOnlyDictionary<BrewingDifficulty, DifficultyDependentData>
			DifficultyDependent => _difficultyDependentData;

		/// <summary>
		/// One entry per difficulty holding a weight and an invincible time for each of the three
		/// interrupters; AllowNesting lets the NaughtyAttributes labels work inside the nested
		/// dictionary value.
		/// </summary>
		[Serializable]
		public class DifficultyDependentData
		{
			[field: SerializeField, Label("연기 방해 요소 가중치"), AllowNesting]
			public float Smoke_InterrupterWeight { get; private set; }

			[field: SerializeField, Label("달궈진 솥 방해 요소 가중치"), AllowNesting]
			public float HeatedPot_InterrupterWeight { get; private set; }

			[field: SerializeField, Label("영역 변경 방해 요소 가중치"), AllowNesting]
			public float ChangeNumber_InterrupterWeight { get; private set; }

			/// <summary>
			/// Space separates the invincible times from the weights in the inspector.
			/// </summary>
			[field: SerializeField, Label("연기 방해 요소 무적 시간"), Space, AllowNesting]
			public float Smoke_InvincibleTime { get; private set; }

			[field: SerializeField, Label("달궈진 솥 방해 요소 무적 시간"), AllowNesting]
			public float HeatedPot_InvincibleTime { get; private set; }

			[field: SerializeField, Label("영역 변경 방해 요소 무적 시간"), AllowNesting]
			public float ChangeNumber_InvincibleTime { get; private set; }
		}
	}
}

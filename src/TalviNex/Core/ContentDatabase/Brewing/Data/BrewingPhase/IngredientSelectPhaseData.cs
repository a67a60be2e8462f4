/*
 * Inspector-tunable settings for the ingredient-select brewing phase, created as an asset from the
 * TalviNex create menu. Besides the inherited interrupter timing, its only data is a
 * per-difficulty dictionary.
 */
using System;
using System.Collections.Generic;
using NaughtyAttributes;
using UnityEngine;

namespace TalviNex.Core.ContentDatabase.Brewing.Data.BrewingPhase
{
	[Serializable]
	[CreateAssetMenu(
		menuName = "TalviNex/Brewing/BrewingPhase/IngredientSelectPhaseData"
	)]
	public class IngredientSelectPhaseData : BrewingPhaseData
	{
		[SerializeField, Label("데이터")]
		[BoxGroup("난이도 별 데이터")]
		private SerializableDictionary<BrewingDifficulty, DifficultyDependentData>
			_difficultyDependentData;

		public IReadOnlyDictionary<BrewingDifficulty, DifficultyDependentData>
			DifficultyDependent => _difficultyDependentData;

		[Serializable]
		public class DifficultyDependentData
		{
			/// <summary>
			/// Per its label, the score removed for each wrong answer at that difficulty.
			/// </summary>
			[field: SerializeField, Label("오답 시 감소 점수"), AllowNesting]
			public float ScoreDecreaseAmount { get; private set; }
		}
	}
}

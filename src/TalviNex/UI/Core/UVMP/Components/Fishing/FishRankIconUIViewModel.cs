/*
 * Turns a fish's size into a normalized score and sets the icon index to how many serialized
 * thresholds that score passes, either upward for large fish or downward for small ones.
 */
namespace TalviNex.UI.Core.UVMP.Components.Fishing
{
	using System.Linq;
	using NaughtyAttributes;
	using UnityEngine;

	public class FishRankIconUIViewModel : IndexedImageUIViewModel
	{
		[SerializeField]
		[InfoBox("표준정규분포표를 참고하여 작성\n상위 몇 %에 해당하는지에 대한 값")]
		private float[] _zScores = null;


		protected override void BindViews()
		{
		}


		protected override void UnbindViews()
		{
		}


		public void UpdateRankIndex(float size, IFishData fishData)
		{
			var zScore = this.GetZScore(size, fishData);
			// Takes the larger of the two counts, so one call handles both unusually large and
			// unusually small fish.
			this.Index = Mathf.Max(this.GetPositiveSizeIndex(zScore), this.GetNegativeSizeIndex(zScore));
		}


		public void UpdateRankIndex(float size, IFishData fishData, bool isPositive)
		{
			var index = 0;
			var zScore = this.GetZScore(size, fishData);
			if (isPositive)
				index = this.GetPositiveSizeIndex(zScore);
			else
				index = this.GetNegativeSizeIndex(zScore);

			this.Index = index;
		}


		private int GetPositiveSizeIndex(float currentZScore)
			=> this._zScores.Count(zScore => currentZScore >= zScore);


		/// <summary>
		/// Mirrors each threshold below zero and counts those the score is at or below.
		/// </summary>
		private int GetNegativeSizeIndex(float currentZScore)
			=> this._zScores.Count(zScore => currentZScore <= zScore * -1);


		private float GetZScore(float size, IFishData fishData)
		{
			// Maps the size onto 0..1 across SizeRange, then centres and scales it; for example, a
			// size at the range maximum gives (1 - 0.5) / 0.21 ≈ 2.38.
			var minMaxValue = (size - fishData.SizeRange.x) / (fishData.SizeRange.y - fishData.SizeRange.x);
			return (minMaxValue - 0.5f) / 0.21f;
		}
	}
}

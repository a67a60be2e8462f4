/*
 * Keeps one fish's catch history: the smallest and largest size caught, total and variant catch
 * counts, and one packed int of bit flags. The internal constructor starts the record from the
 * first catch. Update then folds in each later catch. Both go through AddCatchCount, which raises
 * the new-variant and reward-ready flags when a count reaches its goal. Readers check IsUpdated
 * and then call ClearUpdatedFlags. Marking a reward as received also clears that reward's pending
 * flag.
 */
using System;
using UnityEngine;

namespace TalviNex
{
	[Serializable]
	public class FishRecordData
	{
		/// <summary>
		/// These values are passed to BitUtility as indexes into the serialized _flag int, so
		/// reordering or inserting members changes which stored bit each property reads.
		/// </summary>
		private enum FlagIndex
		{
			NewNormalFishUpdated,
			NewVariantFishUpdated,
			MinSizeUpdated,
			MaxSizeUpdated,
			NormalRewardUpdated,
			VariantRewardUpdated,
			ReceivedNormalReward,
			ReceivedVariantReward,
		}

		[SerializeField]
		private int _flag;

		[SerializeField]
		private float _minSize;

		[SerializeField]
		private float _maxSize;

		[SerializeField]
		private int _variantCatchCount;

		[SerializeField]
		private int _totalCatchCount;

		public bool IsNewNormalFishUpdated
		{
			get => BitUtility.IsTrue(_flag, (int)FlagIndex.NewNormalFishUpdated);
			set => _flag = BitUtility.Set(_flag, (int)FlagIndex.NewNormalFishUpdated, value);
		}

		public bool IsNewVariantFishUpdated
		{
			get => BitUtility.IsTrue(_flag, (int)FlagIndex.NewVariantFishUpdated);
			set => _flag = BitUtility.Set(_flag, (int)FlagIndex.NewVariantFishUpdated, value);
		}

		public bool IsMinSizeUpdated
		{
			get => BitUtility.IsTrue(_flag, (int)FlagIndex.MinSizeUpdated);
			set => _flag = BitUtility.Set(_flag, (int)FlagIndex.MinSizeUpdated, value);
		}

		public bool IsMaxSizeUpdated
		{
			get => BitUtility.IsTrue(_flag, (int)FlagIndex.MaxSizeUpdated);
			set => _flag = BitUtility.Set(_flag, (int)FlagIndex.MaxSizeUpdated, value);
		}

		public bool IsNormalRewardUpdated
		{
			get => BitUtility.IsTrue(_flag, (int)FlagIndex.NormalRewardUpdated);
			set => _flag = BitUtility.Set(_flag, (int)FlagIndex.NormalRewardUpdated, value);
		}

		public bool IsVariantRewardUpdated
		{
			get => BitUtility.IsTrue(_flag, (int)FlagIndex.VariantRewardUpdated);
			set => _flag = BitUtility.Set(_flag, (int)FlagIndex.VariantRewardUpdated, value);
		}

		public bool HasReceivedNormalReward
		{
			get => BitUtility.IsTrue(_flag, (int)FlagIndex.ReceivedNormalReward);
			// Setting this to true also clears NormalRewardUpdated, so a claimed reward stops
			// counting toward IsUpdated; setting it to false leaves that flag alone.
			set
			{
				if (value)
				{
					_flag = BitUtility.Set(_flag, (int)FlagIndex.NormalRewardUpdated, false);
				}

				_flag = BitUtility.Set(_flag, (int)FlagIndex.ReceivedNormalReward, value);
			}
		}

		public bool HasReceivedVariantReward
		{
			get => BitUtility.IsTrue(_flag, (int)FlagIndex.ReceivedVariantReward);
			set
			{
				if (value)
				{
					_flag = BitUtility.Set(_flag, (int)FlagIndex.VariantRewardUpdated, false);
				}

				_flag = BitUtility.Set(_flag, (int)FlagIndex.ReceivedVariantReward, value);
			}
		}

		/// <summary>
		/// The two received-reward flags are left out here, so they are not counted as updates and
		/// ClearUpdatedFlags keeps them.
		/// </summary>
		public bool IsUpdated => IsMinSizeUpdated || IsMaxSizeUpdated || IsNewNormalFishUpdated || IsNewVariantFishUpdated || IsNormalRewardUpdated || IsVariantRewardUpdated;

		public void ClearUpdatedFlags()
		{
			IsMinSizeUpdated = IsMaxSizeUpdated = IsNewNormalFishUpdated = IsNewVariantFishUpdated = IsNormalRewardUpdated = IsVariantRewardUpdated = false;
		}

		public float MinSize => _minSize;

		public float MaxSize => _maxSize;

		public int VariantCatchCount => _variantCatchCount;

		/// <summary>
		/// This is derived rather than stored; for example, a total of 5 with 2 variants gives 3.
		/// </summary>
		public int NormalCatchCount => TotalCatchCount - VariantCatchCount;

		public int TotalCatchCount => _totalCatchCount;

		internal FishRecordData(Fish fish)
		{
			var size = fish.Size;
			// Min and max start equal. The new-normal flag is raised even when the first catch is
			// a variant, and AddCatchCount may raise the variant flags as well.
			_minSize = _maxSize = size;
			IsMaxSizeUpdated = IsMinSizeUpdated = IsNewNormalFishUpdated = true;
			AddCatchCount(fish);
			Debug.Log($"[Fishing] {fish} 신규 등록.");
		}

		internal void Update(Fish fish)
		{
			var size = fish.Size;
			// The comparisons are strict, so a catch equal to the current min or max changes
			// nothing and raises no flag.
			if (size < _minSize)
			{
				Debug.Log($"[Fishing] {fish.Data}의 최소 사이즈 갱신! (before: {_minSize:F2} / after: {size:F2})");
				_minSize = size;
				IsMinSizeUpdated = true;
			}

			if (size > _maxSize)
			{
				Debug.Log($"[Fishing] {fish.Data}의 최대 사이즈 갱신! (before: {_maxSize:F2} / after: {size:F2})");
				_maxSize = size;
				IsMaxSizeUpdated = true;
			}

			AddCatchCount(fish);
			Debug.Log($"[Fishing] {fish.Data} 잡은 횟수 : {_totalCatchCount} (특수 개체 : {_variantCatchCount})");
		}

		private void AddCatchCount(Fish fish)
		{
			_totalCatchCount++;

			if (fish.IsVariant)
			{
				_variantCatchCount++;
				// Only the first variant catch makes the count exactly 1, so later variants do not
				// raise this flag again.
				if (VariantCatchCount == 1)
					IsNewVariantFishUpdated = true;

				// This is an equality test, so the flag rises only on the catch that reaches the
				// goal; with a goal of 3, only the third variant raises it.
				if (fish.Data.VariantGoalScore == VariantCatchCount)
					IsVariantRewardUpdated = true;
			}
			else
			{
				// NormalCatchCount already includes this catch, because the total was incremented
				// first.
				if (fish.Data.NormalGoalScore == NormalCatchCount)
					IsNormalRewardUpdated = true;
			}
		}
	}
}

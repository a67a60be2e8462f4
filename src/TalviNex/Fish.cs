/*
 * Represents one catch built from an IFishData. The constructor decides once whether the catch is
 * a variant: it needs a positive variant probability, a variant item on the data, play mode, and a
 * record with at least one normal catch. Item then picks the variant or normal item definition.
 * Size stays 0 until GenerateSize draws it from the data's size range.
 */
using Opsive.UltimateInventorySystem.Core;
using TalviNex.Core;
using UnityEngine;

namespace TalviNex
{
    public class Fish
    {
        /// <summary>
        /// A bell curve centred on 0.5 with spread 0.21, kept within 0 to 1, so generated sizes
        /// cluster around the middle of SizeRange and rarely reach its ends.
        /// </summary>
        public static class RandomGaussianNumberConstant
        {
            public const float MEAN = 0.5f;
            public const float STANDARD_DEVIATION = 0.21f;
            public const float MIN_RANGE = 0f;
            public const float MAX_RANGE = 1f;
        }

        public readonly IFishData Data;
        public readonly float FixedProbability;

        public readonly bool IsVariant;
        public ItemDefinition Item => IsVariant ? Data.VariantItem : Data.Item;
        public string LocalizedName => Core.ContentDatabase.InventoryPredefinedRule.Default.GetItemName(Item);

        public float Size { get; private set; }

        public Fish(IFishData data, float fixedProbability = 0f, float variantProbability = 0.1f)
        {
            Data = data;
            FixedProbability = fixedProbability;

            if (variantProbability > 0 &&
                data.VariantItem != null &&
                Application.isPlaying &&
                FishingRecordDataHandler.TryGetFishRecordData(data, out FishRecordData fishRecordData))
            {
                // A variant can only roll after the fish has been caught normally at least once;
                // with the default 0.1, Random.value falls at or below it about one time in ten.
                if (fishRecordData.NormalCatchCount >= 1)
                    IsVariant = Random.value <= variantProbability;
            }
        }

        internal void GenerateSize()
        {
            if (Data.Type == FishType.Item)
            {
                Size = 0;
                return;
            }
            
            // The result is nullable, and a null draw carries through the arithmetic below to
            // finalValue, which skips assignment and logs instead.
            float? randomSize = RandomExtensions.GetRandomGaussianNumberInRange(
                RandomGaussianNumberConstant.MEAN,
                RandomGaussianNumberConstant.STANDARD_DEVIATION,
                RandomGaussianNumberConstant.MIN_RANGE, // 최소치
                RandomGaussianNumberConstant.MAX_RANGE);// 최대치
            float range = Data.SizeRange.y - Data.SizeRange.x;

            // Maps the 0..1 draw onto the range, e.g. draw 0.5 with SizeRange (20, 40) gives 0.5 *
            // 20 + 20 = 30.
            float? finalValue = randomSize * range + Data.SizeRange.x;
            
            if (finalValue != null)
            {
                Size = finalValue.Value;
                // Keeps two decimals so the stored size matches the F2 text in ToString, e.g.
                // 31.456 becomes 31.46.
                Size = (float)System.Math.Round(Size, 2);
                return;
            }
            Debug.Log($"[Fishing] 알 수 없는 이유로 {Data}의 크기를 생성하지 못했습니다.");
        }

        public override string ToString()
        {
            string variantText = IsVariant ? "<특수 개체> " : string.Empty;
            // Only the Fish type shows a size, since Item entries always keep Size at 0.
            string sizeText = Data.Type == FishType.Fish ? $" / {Size:F2}cm" : string.Empty;
            return $"{variantText}{Data}{sizeText}";
        }
    }
}

/*
 * Fishing probability table, read by grade, shadow size or fish, with a variant probability and a
 * fixed probability for each pool element.
 */
namespace TalviNex
{
	public interface IFishingProbabilityTable
	{
		float this[FishGrade grade] { get; set; }

		float this[FishShadowSize size] { get; set; }

		float this[IFishData fish] { get; }

		float VariantProbability { get; }

		bool UseShadowSizeProbability { get; }

		float GetFixedProbability(IFishPoolElement element);
	}
}

/*
 * Fills a fixed row of reward slots from tuples of two sprites and an optional amount, slot by
 * slot; a null or empty array clears every slot.
 */
using TalviNex.UI.Core.UVMP;
using TalviNex.UI.Core.UVMP.Components.UltimateInventorySystem;
using UnityEngine;

namespace TalviNex.UI.NewDelivery.Views
{
#pragma warning disable IDE1006 // Naming Styles
	public class AdditionalRewardInfoUIView : UIView
	{
		[SerializeField]
		private ItemSlotUIView[] _rewardSlots;

		public void SetRewardContent((Sprite, Sprite, int?)[] content = null)
		{
			if (content == null || content.Length == 0)
			{
				foreach (var slot in _rewardSlots)
				{
					slot.ClearContent();
				}
				return;
			}

			// Slots beyond the content length are cleared, and entries beyond the slot count are
			// ignored; for example, 2 entries on 4 slots fill slots 0–1 and clear slots 2–3.
			for (int i = 0; i < _rewardSlots.Length; i++)
			{
				var slot = _rewardSlots[i];
				if (i >= content.Length)
				{
					slot.ClearContent();
					continue;
				}

				slot.SetSprite(content[i].Item1, content[i].Item2);
				// A null amount is passed through as is to the slot.
				slot.SetAmountTotal(content[i].Item3);
			}
		}
	}
#pragma warning restore IDE1006 // Naming Styles
}

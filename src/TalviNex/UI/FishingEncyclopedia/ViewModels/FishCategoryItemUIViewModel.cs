/*
 * Fills one category entry: SetContent puts the icon sprite into the serialized Image and hands
 * the popup text to the bound view. There are no view events to bind or unbind.
 */
using TalviNex.UI.Core.UVMP;
using TalviNex.UI.Core.UVMP.Components;
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.Serialization;
using UnityEngine.UI;

namespace TalviNex.UI.FishingEncyclopedia.ViewModels
{
	public class FishCategoryItemUIViewModel : UIViewModel<CategoryItemUIView>
	{
		/// <summary>
		/// 이미지 출력용 뷰
		/// </summary>
		[FormerlySerializedAs("_imageView"), SerializeField]
		private Image _iconView;

		public void SetContent(Sprite iconSprite, LocalizedString popupText)
		{
			_iconView.sprite = iconSprite;

			_view.LocalizedString = popupText;
		}

		protected override void BindViews()
		{
			
		}

		protected override void UnbindViews()
		{
			
		}
	}
}

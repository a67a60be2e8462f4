/*
 * Supplies the category list with serializable item models. Whenever an item view is updated, it
 * copies that model's icon and popup text into the paired FishCategoryItemUIViewModel.
 */
using System;
using NaughtyAttributes;
using TalviNex.LevelTheme;
using TalviNex.UI.Core.UVMP;
using TalviNex.UI.Core.UVMP.Components;
using UnityEngine;
using UnityEngine.Localization;

namespace TalviNex.UI.FishingEncyclopedia.ViewModels
{
	public class FishCategoryUIViewModel : CategoryUIViewModel<FishCategoryUIViewModel.CategoryItemModel, FishCategoryItemUIViewModel>
	{
		[Serializable]
		public class CategoryItemModel
		{
			public Sprite IconSprite;
			public LevelThemeType ThemeType;
			/// <summary>
			/// Marks the entry that lists fish of every unlocked theme instead of a single
			/// ThemeType.
			/// </summary>
			public bool IsAllType;
			public LocalizedString PopupText;
		}
		
		protected override void BindViews()
		{
		}

		protected override void UnbindViews()
		{
		}
		
		protected override void OnUpdateItemView((CategoryItemUIView, FishCategoryItemUIViewModel) item, CategoryItemModel model)
		{
			item.Item2.SetContent(model.IconSprite, model.PopupText);
		}
	}
}

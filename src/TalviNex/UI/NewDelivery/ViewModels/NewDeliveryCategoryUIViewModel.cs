/*
 * Category tab view model for the delivery screen whose items each carry an indexed sprite pair.
 * When an item row is refreshed, it passes the model's sprites to that row's
 * IndexedImageUIViewModel. Category change notifications do nothing here.
 */
using System;
using TalviNex.Core.DataAsset;
using TalviNex.UI.Core.UVMP;
using TalviNex.UI.Core.UVMP.Components;
using TalviNex.UI.NewDelivery.Shared.Models;
using UnityEngine;

namespace TalviNex.UI.NewDelivery.ViewModels
{
#pragma warning disable IDE1006 // Naming Styles
	public class NewDeliveryCategoryUIViewModel : CategoryUIViewModel<NewDeliveryCategoryUIViewModel.CategoryItemModel, IndexedImageUIViewModel>
	{
		protected override void OnUpdateItemView((CategoryItemUIView, IndexedImageUIViewModel) item, CategoryItemModel model)
		{
			// Sprite sets with fewer than two entries are skipped, because FocusSprite reads index
			// 1 and BlurSprite reads index 0.
			if (model.Sprites == null || model.Sprites.Length < 2)
			{
				return;
			}
			item.Item2.SetSprites(model.Sprites);
		}

		protected override void View_CategoryChanged(CategoryUIView sender, int index)
		{
		}

		[Serializable]
		public class CategoryItemModel
		{
			public IndexedSpritesAsset Sprites;

			public Sprite FocusSprite => Sprites[1];
			public Sprite BlurSprite => Sprites[0];

			public CategoryItemModel() { }
			public CategoryItemModel(INewDeliveryCategoryItemUISchema item) 
			{
				Sprites = item.Sprites;
			}
		}
	}
#pragma warning restore IDE1006 // Naming Styles
}

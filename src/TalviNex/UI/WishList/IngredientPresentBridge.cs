/*
 * Fills the wish-list ingredient panel. UpdateContent sums each wish entry's recipe ingredients
 * times its output quantity and replaces manufactured ingredients with their own recipe
 * ingredients. It then subtracts what held manufactured items already cover, sorts by the current
 * mode and hands the rows to the list view. OnConnected must supply the wish-list data and
 * OnEnable must fetch the list's Image before UpdateContent runs. OnDisconnected hides the panel
 * and clears the held-amount table that the expansion step fills.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using NaughtyAttributes;
using Opsive.UltimateInventorySystem.Core;
using Opsive.UltimateInventorySystem.Core.DataStructures;
using TalviNex.UI.WishItemIngredient.ViewModels;
using TalviNex.UI.WishList.ViewModels;
using TMPro;
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.UI;

namespace TalviNex.UI.WishList
{
	public class IngredientPresentBridge : MonoBehaviour, IWishListUIBridge
	{
		[SerializeField] private WishItemIngredientListContainerUIViewModel _wishItemIngredientListContainerUIViewModel;
		[SerializeField] private TextMeshProUGUI _noRegisteredRecipeTextView;
		[SerializeField] private TextMeshProUGUI _typeTitleView;
		[SerializeField] private TextMeshProUGUI _totalItemsQuantityTextView;
		[SerializeField] private LocalizedString _wishListIngredientTypeTitle;
		[Header("재료 기준 정렬 메세지")]
		[SerializeField] private LocalizedString _sortThemAscendingMessage;
		[SerializeField] private LocalizedString _sortThemeDescendingMessage;
		[SerializeField] private LocalizedString _sortItemNameAscendingMessage;
		[SerializeField] private LocalizedString _sortItemNameDescendingMessage;
		[SerializeField] private KeyGuideGroup _ingredientTypeKeyGuideGroup;
		[SerializeField] private GameObject _requiredIngredientItemContainer;
		[SerializeField] private TextMeshProUGUI _requiredIngredientQuantityTextView;
		
		/// <summary>
		/// Maps an ingredient to the amount already covered by held manufactured items (held count
		/// × recipe amount); filled during expansion and cleared only in OnDisconnected, so entries
		/// persist across UpdateContent calls.
		/// </summary>
		private Dictionary<ItemDefinition,int> _playerInventoryItemDict = new Dictionary<ItemDefinition, int>();
		
		private enum IngredientSortType
		{
			ThemeAscending,
			ThemeDescending,
			ItemNameAscending,
			ItemNameDescending,
		}

		/// <summary>
		/// Starting on ItemNameDescending means the first ChangeToNextSortMode switches to
		/// ThemeAscending.
		/// </summary>
		private IngredientSortType _ingredientListSortMode = IngredientSortType.ItemNameDescending;
		private WishListUIData _uiData;
		private Image _itemIngredientImage;
		public WishListUIBridgeManager.WishListPresentType PresentType { get => WishListUIBridgeManager.WishListPresentType.Ingredient; }

		private void OnEnable()
		{
			_itemIngredientImage = _wishItemIngredientListContainerUIViewModel.GetComponent<Image>();
		}

		public void OnConnected(WishListUIData uiData)
		{
			_uiData = uiData;
			_wishItemIngredientListContainerUIViewModel.SetActiveAllItems(true);
		}

		public void OnDisconnected()
		{
			_wishItemIngredientListContainerUIViewModel.SetActiveAllItems(false);
			_itemIngredientImage.enabled = false;
			_ingredientTypeKeyGuideGroup.Hide();
			_playerInventoryItemDict.Clear();
		}

		public void UpdateContent(WishListIngredientViewType ingredientViewType)
		{
			bool wishListEmpty = !_uiData.WishListItems.Any();
			if (_uiData != null && !wishListEmpty)
			{
				_ingredientTypeKeyGuideGroup.Show();
			}
			else
			{
				_ingredientTypeKeyGuideGroup.Hide();
			}
			
			_typeTitleView.text = _wishListIngredientTypeTitle.GetLocalizedString();
			_itemIngredientImage.enabled = !wishListEmpty;
			_totalItemsQuantityTextView.gameObject.SetActive(false);
			// OrderBy is deferred, so this sequence is sorted again each time the list view or
			// Count() below enumerates it.
			IEnumerable<WishItemIngredientListContainerItemData> wishListIngredientItemAmounts = SortWishListItemData(GetWishListIngredientItemAmounts(_uiData), _ingredientListSortMode);

			// An empty list view gets its rows through AddData; otherwise existing rows are
			// refilled and resized if the count changed.
			if (_wishItemIngredientListContainerUIViewModel.GetItemAmount() <= 0)
			{
				_wishItemIngredientListContainerUIViewModel.AddData(wishListIngredientItemAmounts);
			}
			else
			{
				_wishItemIngredientListContainerUIViewModel.UpdateItemContents(wishListIngredientItemAmounts);
			}

			// 필요 재료 재료 개수 표시
			_wishItemIngredientListContainerUIViewModel.SelectLastOrDefaultItem();
			_requiredIngredientItemContainer.SetActive(true);
			// Counts distinct ingredient rows, including any whose amount was reduced to zero.
			_requiredIngredientQuantityTextView.SetText(wishListIngredientItemAmounts.Count().ToString(), true);
		}

		public void ChangeToNextSortMode(out string notifyMessage)
		{
			// Steps through the four modes and wraps: from ItemNameDescending (3), 3 + 1 = 4 and
			// Repeat(4, 4) gives 0, ThemeAscending.
			_ingredientListSortMode = (IngredientSortType)Mathf.Repeat((int)_ingredientListSortMode + 1, 4);

			LocalizedString message = _ingredientListSortMode switch
			{
				IngredientSortType.ThemeAscending => _sortThemAscendingMessage,
				IngredientSortType.ThemeDescending => _sortThemeDescendingMessage,
				IngredientSortType.ItemNameAscending => _sortItemNameAscendingMessage,
				IngredientSortType.ItemNameDescending => _sortItemNameDescendingMessage,
				_ => throw new ArgumentOutOfRangeException()
			};
			notifyMessage = message.GetLocalizedString();
		}

		private static IEnumerable<WishItemIngredientListContainerItemData> SortWishListItemData(
			IEnumerable<WishItemIngredientListContainerItemData> uiData, IngredientSortType sortType)
		{
			var result = sortType switch
			{
				IngredientSortType.ThemeAscending => uiData.OrderBy(GetLevelThemeTypeHashValue),
				IngredientSortType.ThemeDescending => uiData.OrderByDescending(GetLevelThemeTypeHashValue),
				IngredientSortType.ItemNameAscending => uiData.OrderBy(x =>
					global::TalviNex.Core.ContentDatabase.InventoryPredefinedRule.Default.GetItemName(x.IngredientItemDefinition)),
				IngredientSortType.ItemNameDescending => uiData.OrderByDescending((x) =>
					global::TalviNex.Core.ContentDatabase.InventoryPredefinedRule.Default.GetItemName(x.IngredientItemDefinition)),
				_ => throw new ArgumentOutOfRangeException(nameof(sortType), sortType, null)
			};
			return result;
		}

		/// <summary>
		/// Looks for a theme in order: the Source attribute's creature theme, a LevelTheme
		/// attribute, then the theme of a crafting recipe named after the item; with none it logs
		/// an error and returns int.MaxValue, which puts the item last when ascending and first
		/// when descending.
		/// </summary>
		private static int GetLevelThemeTypeHashValue(WishItemIngredientListContainerItemData uiData)
		{
			var item = uiData.IngredientItemDefinition;
			if (item.TryGetAttributeValue("Source", out CreatureInfo info))
			{
				return info.LevelThemeType.GetHashCode();
			}
			if (item.TryGetAttributeValue("LevelTheme", out LevelTheme.LevelThemeType theme))
			{
				return theme.GetHashCode();
			}

			var itemRecipe = InventorySystemManager.GetCraftingRecipe(item.name);
			if (itemRecipe)
			{
				return itemRecipe.Theme.GetHashCode();
			}

			Debug.LogError($"[IngredientPresentBridge] {item.name} 에서 테마 정보를 찾을 수 없습니다.");
			return int.MaxValue;
		}

		private IEnumerable<WishItemIngredientListContainerItemData> GetWishListIngredientItemAmounts(WishListUIData uiData)
		{
			WishListItemData[] wantToRegisteredWishListItems = uiData.WishListItems;
			List<WishItemIngredientListContainerItemData> wishItemIngredientListContainerItemData =
				new List<WishItemIngredientListContainerItemData>();

			// 레시피 재료 정보 계산
			if (wantToRegisteredWishListItems.Any())
			{
				foreach (WishListItemData wishListItem in wantToRegisteredWishListItems)
				{
					ItemDefinitionAmount[] itemDefinitionAmounts = wishListItem.Original_IngredientDefinitionAmounts;
					int itemQuantity = wishListItem.OutputItemQuantity;

					// Example: output quantity 3 with recipe A×2 (A has a recipe) and B×1 (no
					// recipe) gives a manufactured row A of 6 and a collected row B of 3; the next
					// call replaces A with its ingredients, so C×4 becomes a collected row of 24.
					MergeDuplicateItems(ref wishItemIngredientListContainerItemData, itemQuantity, itemDefinitionAmounts);
					ChangeManufacturedItemsToCollectedItems(ref wishItemIngredientListContainerItemData);
				}
			}

			// 이미 가지고 있는 재료 개수만큼 필요 재료 개수 삭제
			foreach (ItemDefinition playerInventoryItem in _playerInventoryItemDict.Keys)
			{
				// Continuing the example: holding 1 A stored C→4, so C's 24 drops to 20.
				WishItemIngredientListContainerItemData target = wishItemIngredientListContainerItemData.Find(x =>
					x.IngredientItemDefinition == playerInventoryItem);
				if (target != null)
				{
					// Subtraction stops at zero, so holding more than is needed leaves a row of
					// zero in the list.
					target.IngredientItemAmount = Mathf.Max(0, target.IngredientItemAmount - _playerInventoryItemDict[playerInventoryItem]);
				}
			}
			
			return wishItemIngredientListContainerItemData;
		}

		/// <summary>
		/// Adds itemQuantity × recipe amount to the row with the same definition, or creates a row
		/// typed manufactured when a crafting recipe named after the item exists and collected
		/// otherwise.
		/// </summary>
		private void MergeDuplicateItems(ref List<WishItemIngredientListContainerItemData> items, int itemQuantity,
			ItemDefinitionAmount[] itemDefinitionAmounts)
		{
			foreach (ItemDefinitionAmount itemDefinitionAmount in itemDefinitionAmounts)
			{
				WishItemIngredientListContainerItemData target = items.Find(x =>
					x.IngredientItemDefinition == itemDefinitionAmount.ItemDefinition);
				if (target != null)
				{
					target.IngredientItemAmount += itemQuantity * itemDefinitionAmount.Amount;
				}
				else
				{
					// 검색 대상이 없다면 리스트에 추가
					var ingredientItemContent =
						new WishItemIngredientListContainerItemData(
							InventorySystemManager.GetCraftingRecipe(
								itemDefinitionAmount.ItemDefinition.name)
								? IngredientType.ManufacturedItem
								: IngredientType.CollectedItem,
							itemDefinitionAmount.ItemDefinition,
							itemQuantity * itemDefinitionAmount.Amount,
							false);
					items.Add(ingredientItemContent);
				}
			}
		}


		/// <summary>
		/// Rebuilds the list from a copy: collected rows are carried over and merged by definition,
		/// and each manufactured row is replaced by its recipe ingredients times its amount.
		/// Ingredients added here are always typed collected, so expansion goes one level deep.
		/// </summary>
		private void ChangeManufacturedItemsToCollectedItems(ref List<WishItemIngredientListContainerItemData> items)
		{
			List<WishItemIngredientListContainerItemData> oldItems =
				new List<WishItemIngredientListContainerItemData>(items);
			items.Clear();

			foreach (WishItemIngredientListContainerItemData ingredientListContainerItemData in oldItems)
			{
				if (ingredientListContainerItemData.IngredientType == IngredientType.CollectedItem)
				{
					WishItemIngredientListContainerItemData target = items.Find(x =>
						x.IngredientItemDefinition == ingredientListContainerItemData.IngredientItemDefinition);
					if (target != null)
					{
						target.IngredientItemAmount += ingredientListContainerItemData.IngredientItemAmount;
					}
					else
					{
						items.Add(ingredientListContainerItemData);
					}
				}
				else
				{
					ItemDefinition is_manufactured = ingredientListContainerItemData.IngredientItemDefinition;
					int current_is_manufactured_quantity =
						InventoryUtility.PlayerInventory.GetItemAmount(is_manufactured);
					var ingredient = InventorySystemManager.GetCraftingRecipe(is_manufactured.name);

					foreach (ItemDefinitionAmount ingredientItem in ingredient.Ingredients.ItemDefinitionAmounts)
					{
						// Coverage is recorded only when the player holds the manufactured item
						// and the ingredient has no entry yet, so the first manufactured item
						// yielding an ingredient sets its value.
						if (current_is_manufactured_quantity > 0 && !_playerInventoryItemDict.ContainsKey(ingredientItem.ItemDefinition))
						{
							_playerInventoryItemDict.Add(ingredientItem.ItemDefinition, current_is_manufactured_quantity * ingredientItem.Amount);
						}

						// Uses the manufactured row's full amount; held items are subtracted later
						// through _playerInventoryItemDict.
						int need_collected_item_quantity = ingredientItem.Amount * ingredientListContainerItemData.IngredientItemAmount;

						WishItemIngredientListContainerItemData target = items.Find(x =>
							x.IngredientItemDefinition == ingredientItem.ItemDefinition);
						if (target != null)
						{
							target.IngredientItemAmount += need_collected_item_quantity;
						}
						else
						{
							// The applied flag is set only when this ingredient creates a new row;
							// merging into an existing row keeps that row's flag.
							var itemIngredientContent = new WishItemIngredientListContainerItemData(
								IngredientType.CollectedItem, ingredientItem.ItemDefinition,
								need_collected_item_quantity, current_is_manufactured_quantity > 0);
							items.Add(itemIngredientContent);
						}
					}
				}
			}
		}
	}
}

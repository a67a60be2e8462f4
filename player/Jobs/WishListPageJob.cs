// The wish list page (WishListUIPageViewModel over WishListUIBridgeManager): opening it reads the wish
// list's entries against the recipe tables (an entry whose recipe is gone from the tables is left out), connects the
// current page's bridge (materials, crafted items, outputs), and the sort key cycles that page's order with a toast.
using System.IO;
using System.Linq;
using Opsive.UltimateInventorySystem.Core;
using TalviNex.Core.ContentDatabase;
using TalviNex.Core.ContentDatabase.Brewing.Data;
using TalviNex.Core.ContentDatabase.Brewing.Data.BrewingPhase;
using TalviNex.Core.ContentDatabase.Brewing.Data.GoalData;
using TalviNex.UI.Core.UVMP.Components;
using TalviNex.UI.WishItemIngredient.ViewModels;
using TalviNex.UI.WishList;
using TalviNex.UI.WishList.ViewModels;
using TalviNex.UI.WishList.Views;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;

namespace TalviNex.Player
{
    public static class WishListPageJob
    {
        public static int Run(string[] args, TextReader input, TextWriter output)
        {
            // Both ingredients share one category, and each carries a LevelTheme attribute the
            // material rows can read.
            var herb = ItemDefinition.Create("Nettle", ItemCategory.Create("Ingredient"));
            var mushroom = ItemDefinition.Create("Moss", herb.Category);
            herb.SetAttribute(new Opsive.UltimateInventorySystem.Core.AttributeSystem.Attribute<LevelTheme.LevelThemeType>("LevelTheme", LevelTheme.LevelThemeType.RainbowForest));
            mushroom.SetAttribute(new Opsive.UltimateInventorySystem.Core.AttributeSystem.Attribute<LevelTheme.LevelThemeType>("LevelTheme", LevelTheme.LevelThemeType.GreenForest));
            herb.SetAttribute(new Opsive.UltimateInventorySystem.Core.AttributeSystem.Attribute<LevelTheme.LevelThemeType>("LevelTheme", LevelTheme.LevelThemeType.RainbowForest));
            // A recipe's output item is named after the recipe with "Recipe" removed, so
            // "TonicPotionRecipe" yields "TonicPotion", and its single step is an ingredient
            // selection over the given ingredients.
            BrewingRecipe Recipe(string name, params ItemDefinition[] ingredients) => Rows.Asset<BrewingRecipe>(name, "OutputItem", ItemDefinition.Create(name.Replace("Recipe", ""), herb.Category),
                "BrewingSteps", new object[] { Rows.Make<BrewingRecipe.BrewingStep>("BrewingPhase", Rows.Asset<IngredientSelectPhaseData>("SelectIngredients"),
                    "GoalData", Rows.Make<IngredientSelectPhaseGoalData>("Ingredients", ingredients)) });
            // DreamPotion lists the herb twice, so its material totals count the herb twice per
            // potion.
            var recipes = new[] { Recipe("TonicPotionRecipe", herb, mushroom), Recipe("DreamPotionRecipe", herb, herb) };
            // Recipes are keyed by ID; ToDictionary throws if two recipes share one.
            Rows.Database(Rows.Asset<BrewingRecipeDataTableAsset>("BrewingRecipeDataTableAsset", "_brewingRecipeRecords", new SerializableDictionary<string, BrewingRecipe>(recipes.ToDictionary(r => r.ID))));
            // Ingredients and outputs are registered with the inventory system so the page can
            // resolve their definitions.
            foreach (var item in new[] { herb, mushroom }.Concat(recipes.Select(r => r.OutputItem))) InventorySystemManager.RegisterItemDefinition(item);
            UIJobs.InputMaps("Playing", "UI.WishList");
            WishListIngredientsJob.PlayerBag();
            // A fresh EventSystem is made current so the page's UI selection has one to use.
            EventSystem.current = new GameObject("EventSystem").AddComponent<EventSystem>();

            var wishes = GameplayIngredients.Manager.Get<WishListRegisterManager>();
            wishes.Register("TonicPotionRecipe", WishListRegisterManager.WishListType.Recipe, 2);
            // RetiredPotionRecipe has no row in the recipe table, which is the case the page must
            // leave out when it reads the list.
            wishes.Register("RetiredPotionRecipe", WishListRegisterManager.WishListType.Recipe, 1);
            wishes.Register("DreamPotionRecipe", WishListRegisterManager.WishListType.Recipe, 1);

            // As elsewhere, the page is built inactive so all references are set before its
            // components wake.
            var page = new GameObject("WishListPage", typeof(RectTransform));
            page.SetActive(false);
            var view = (WishListPageUIView)Player.Setup.Fill(page.AddComponent<WishListPageUIView>(), 1);
            var bridges = UIJobs.Child(page, "Bridges");
            var materials = WishListIngredientsJob.Bridge<IngredientPresentBridge>(page, bridges, "Materials");
            WishListIngredientsJob.Bridge<ManufacturedItemPresentBridge>(page, bridges, "CraftedItems");
            var (outputs, outputList) = WishListOutputJob.Build(page, bridges);
            var manager = bridges.AddComponent<WishListUIBridgeManager>();
            var dots = UIJobs.Child(page, "PageIndicator");
            // Three indicator dots, one for each bridge page: materials, crafted items and
            // outputs.
            var indicator = UIJobs.Add<PageIndicator>(dots, "_indicatorImages", Enumerable.Range(0, 3).Select(i => UIJobs.Child(dots, "Dot" + i).AddComponent<UnityEngine.UI.Image>()).ToArray());
            var model = (WishListUIPageViewModel)Player.Setup.Fill(UIJobs.Add<WishListUIPageViewModel>(page, "<_view>k__BackingField", view, "_bridgeManager", manager, "_pageIndicator", indicator,
                "_collectItemLocalizedString", new UnityEngine.Localization.LocalizedString("WishList", "Collect"),
                "_manufacturItemLocalizedString", new UnityEngine.Localization.LocalizedString("WishList", "Manufacture")), 1);
            page.SetActive(true);
            // One frame lets Start run on the newly activated components before the page is
            // opened.
            PlayerLoopRunner.RunFrames(1);

            view.Open();
            // Half a second of frames lets the opening finish before the action map and material
            // rows are read.
            PlayerLoopRunner.RunSeconds(0.5f);
            // Material names have their "_Name" suffix stripped, and each is printed with its
            // total quantity across the wished recipes.
            string Materials() => string.Join(", ", materials.Item2.GetComponentsInChildren<WishItemIngredientListContainerItemUIViewModel>(true).Select(r => $"{r.Name.Replace("_Name", "")} {r.TotalQuantity}"));
            output.WriteLine($"opened: map {GameInputManager.PlayerInput.currentActionMap.name}, page {manager.CurrentPresentType}: {Materials()}");
            model.OnSort();
            // The toast's text is taken from the first non-empty TMP_Text under it, as the view
            // may hold several text objects.
            var toast = ((Component)Player.Setup.Get(model, "_toastMessageView")).GetComponentsInChildren<TMP_Text>(true).Select(t => t.text).FirstOrDefault(t => !string.IsNullOrEmpty(t));
            output.WriteLine($"sorted ({toast}): {Materials()}");
            // The page is stepped by -1 with the model's own UI data, then UpdateContent redraws,
            // so the outputs list below belongs to the page reached.
            manager.ChangeWishListType((WishListUIData)Player.Setup.Get(model, "_uiData"), -1);
            model.UpdateContent();
            output.WriteLine($"page {manager.CurrentPresentType}: " + string.Join(", ", outputList.GetComponentsInChildren<WishItemListContainerItemUIViewModel>(true).Select(r => $"{r.OutputName} x{r.ItemQuantity}")));
            // After closing, the half second lets the action map change back before it is printed.
            view.Close();
            PlayerLoopRunner.RunSeconds(0.5f);
            output.WriteLine($"closed: map {GameInputManager.PlayerInput.currentActionMap.name}");
            // The HUD is hidden while the box is still sliding in: the box snaps back and its key guide stays off.
            view.Open();
            // Only 0.1 seconds pass, so the box is still sliding in when the HUD is hidden.
            PlayerLoopRunner.RunSeconds(0.1f);
            HUDVisibilityController.Hide(HUDType.HUD);
            view.Hide(false);
            // The box's x position and key guide state are read after the half second, once any
            // snap back has taken effect.
            PlayerLoopRunner.RunSeconds(0.5f);
            var box = (RectTransform)Player.Setup.Get(view, "_wishListBoxTransform");
            output.WriteLine($"HUD hidden while opening: box x {box.anchoredPosition.x}, key guide {((GameObject)Player.Setup.Get(view, "_keyGuideContainer")).activeSelf}");
            // The HUD is shown again so its hidden state does not carry into later jobs.
            HUDVisibilityController.Show(HUDType.HUD);
            return 0;
        }
    }
}

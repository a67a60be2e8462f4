// Stand-in for Opsive.UltimateInventorySystem.Crafting.CraftingRecipe (Opsive UIS): ingredients and default output of a craft.
using Opsive.UltimateInventorySystem.Core;
using Opsive.UltimateInventorySystem.Core.DataStructures;
using UnityEngine;

namespace Opsive.UltimateInventorySystem.Crafting
{
    public class CraftingRecipe : ScriptableObject, IObjectWithID
    {
        [SerializeField] protected uint m_ID;
        [SerializeField] protected CraftingIngredients m_Ingredients = new CraftingIngredients();
        [SerializeField] protected CraftingOutput m_DefaultOutput = new CraftingOutput();
        [SerializeField] protected int m_Theme;

        public uint ID { get => m_ID; internal set => m_ID = value; }
        public CraftingIngredients Ingredients { get => m_Ingredients; set => m_Ingredients = value; }
        public CraftingOutput DefaultOutput { get => m_DefaultOutput; set => m_DefaultOutput = value; }

        // The game's recipes carry their level theme (TalviNex.LevelTheme.LevelThemeType), which this package cannot name: kept as the enum's value.
        public int Theme { get => m_Theme; set => m_Theme = value; }

        public ItemAmount? MainItemAmountOutput => m_DefaultOutput?.MainItemAmount;

        public static CraftingRecipe Create(string name, CraftingIngredients ingredients, CraftingOutput output, uint id = 0)
        {
            var recipe = CreateInstance<CraftingRecipe>();
            recipe.name = name;
            recipe.m_ID = id != 0 ? id : RandomID.Generate();
            recipe.m_Ingredients = ingredients ?? new CraftingIngredients();
            recipe.m_DefaultOutput = output ?? new CraftingOutput();
            return recipe;
        }

        // The game's recipes carry their order within a theme in the crafting list.
        [SerializeField] protected int m_Priority;
        public int Priority { get => m_Priority; set => m_Priority = value; }

        public override string ToString() => name;
    }
}

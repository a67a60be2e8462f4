/*
 * Play-mode test trigger for the brewing flow. The inspector button first adds one of each
 * ingredient in the assigned recipe through InventoryUtility.AddItem. It then asks the required
 * sibling BrewingFlowHandler to start brewing that recipe with the set quantity and auto-brew
 * flag. Awake must cache the handler before Test can run.
 */
using NaughtyAttributes;
using Opsive.UltimateInventorySystem.Core;
using Opsive.UltimateInventorySystem.Core.DataStructures;
using TalviNex.Core.ContentDatabase.Brewing.Data;
using UnityEngine;

namespace TalviNex.NewBrewing
{
    [RequireComponent(typeof(BrewingFlowHandler))]
    public class BrewingFlowTestHelper : MonoBehaviour
    {
        [SerializeField] private BrewingRecipe _testRecipe;
        [SerializeField, Min(1)] private int _quantity;
        [SerializeField] private bool _autoBrewing;
        
        private BrewingFlowHandler _flowHandler;
        
        private void Awake()
        {
            _flowHandler = GetComponent<BrewingFlowHandler>();
        }

        [Button(enabledMode: EButtonEnableMode.Playmode)]
        private void Test()
        {
            foreach (var ingredient in _testRecipe.Ingredients)
            {
                InventoryUtility.AddItem(null, new ItemInfo(ingredient, 1));
            }

            _flowHandler.StartBrewing(_testRecipe, _quantity, _autoBrewing);
        }
    }
}

/*
 * Switches the wish list between its three presentation pages. It collects the IWishListUIBridge
 * components on its own GameObject, keyed by PresentType, and forwards connect, disconnect,
 * repaint and sort calls to the bridge for CurrentPresentType.
 */
using System.Collections.Generic;
using System.Linq;
using TalviNex.UI.WishList.ViewModels;
using UnityEngine;

namespace TalviNex.UI.WishList
{
    public class WishListUIBridgeManager : MonoBehaviour
    {
        public enum WishListPresentType
        {
            Ingredient = 0,
            Manufactured = 1,
            OutputItem = 2
        }

        /// <summary>
        /// Built in Awake. Every present type that CurrentPresentType can reach needs a bridge here
        /// for the indexer to find it.
        /// </summary>
        private Dictionary<WishListPresentType, IWishListUIBridge> _availableBridges;
        private IWishListUIBridge _currentConnectedBridge => _availableBridges[CurrentPresentType];

        /// <summary>
        /// Defaults to Ingredient, the enum's zero value.
        /// </summary>
        public WishListPresentType CurrentPresentType { get; private set; }
        
        private void Awake()
        {
            // ToDictionary throws if two bridges report the same PresentType.
            _availableBridges = GetComponents<IWishListUIBridge>().ToDictionary(key => key.PresentType, value => value);
        }
        
        public void Initialize()
        {
            // Resets every bridge to its disconnected state, not only the current one.
            foreach (var bridge in _availableBridges.Values)
            {
                bridge.OnDisconnected();
            }
        }
        
        public void ConnectBridge(WishListUIData uiData)
        {
            _currentConnectedBridge.OnConnected(uiData);
        }

        public void DisconnectBridge()
        {
            _currentConnectedBridge.OnDisconnected();
        }
        
        public void ChangeWishListType(WishListUIData uiData, int value)
        {
            // The old bridge is disconnected before the type changes, so its content is hidden
            // before the new one connects.
            DisconnectBridge();

            // Mathf.Repeat wraps in both directions. For example, Ingredient (0) with value -1
            // gives Repeat(-1, 3) = 2, OutputItem, and OutputItem with +1 wraps to 0.
            CurrentPresentType = (WishListPresentType) Mathf.Repeat((int) CurrentPresentType + value, 3);
            
            ConnectBridge(uiData);
        }
        
        public void Repaint(WishListIngredientViewType ingredientViewType)
        {
            _currentConnectedBridge.UpdateContent(ingredientViewType);
        }

        public void ChangeToNextSortMode(out string notifyMessage)
        {
            _currentConnectedBridge.ChangeToNextSortMode(out notifyMessage);
        }
    }
}

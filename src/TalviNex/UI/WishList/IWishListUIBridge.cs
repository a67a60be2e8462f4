/*
 * Contract for one wish-list presentation: it reports its present type, takes page data on
 * connect, repaints for an ingredient view, and cycles its sort mode, returning a notice.
 */
using TalviNex.UI.WishList.ViewModels;
using TalviNex.WishList;
using UnityEngine;

namespace TalviNex.UI.WishList
{
    public interface IWishListUIBridge
    {
        WishListUIBridgeManager.WishListPresentType PresentType { get; }
        void OnConnected(WishListUIData uiData);
        void OnDisconnected();
        void UpdateContent(WishListIngredientViewType ingredientViewType);
        void ChangeToNextSortMode(out string notifyMessage);
    }
}

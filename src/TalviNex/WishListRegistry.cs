using GameplayIngredients;
using UnityEngine;
using UnityEngine.Events;

namespace TalviNex
{
    /// <summary>
    /// Lets a recipe shown in the UI be put on (or taken off) the wish list. Subclasses say which recipe the
    /// view shows and may refuse recipes the player can't have yet.
    /// </summary>
    public abstract class WishListRegistry : MonoBehaviour
    {
        [SerializeField] protected UnityEvent<string> _onRegisterRecipe = new UnityEvent<string>();

        protected WishListRegisterManager _wishListRegisterManager => Manager.Get<WishListRegisterManager>();

        protected abstract WishListRegisterManager.WishListType WishListType { get; }

        protected abstract string GetRecipeKey();

        public virtual void RegisterRecipe()
        {
            Register();
        }

        /// <summary>
        /// Registers the recipe, or takes it off the list when it is already on it.
        /// </summary>
        protected void Register()
        {
            var key = GetRecipeKey();
            if (string.IsNullOrEmpty(key))
                return;

            var manager = _wishListRegisterManager;
            if (manager.IsRegistered(key, WishListType))
                manager.Unregister(key);
            else
                manager.Register(key, WishListType);

            _onRegisterRecipe?.Invoke(key);
        }
    }
}

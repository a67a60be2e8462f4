using GameplayIngredients;
using UnityEngine;
using UnityEngine.Events;

namespace TalviNex
{
    /// <summary>
    /// Put beside a recipe view: RegisterRecipe adds the recipe it shows to the wish list, or takes it off when it
    /// is already there, and raises _onRegisterRecipe with the key either way.
    /// </summary>
    public abstract class WishListRegistry : MonoBehaviour
    {
        [SerializeField]
        protected UnityEvent<string> _onRegisterRecipe = new UnityEvent<string>();

        protected WishListRegisterManager _wishListRegisterManager => Manager.Get<WishListRegisterManager>();

        protected abstract WishListRegisterManager.WishListType WishListType { get; }

        protected abstract string GetRecipeKey();

        public virtual void RegisterRecipe()
        {
            Register();
        }

        protected void Register()
        {
            var key = GetRecipeKey();
            if (string.IsNullOrEmpty(key))
                return;

            var manager = _wishListRegisterManager;
            if (manager.IsRegistered(key, WishListType))
            {
                manager.Unregister(key);
            }
            else
            {
                manager.Register(key, WishListType);
            }

            _onRegisterRecipe?.Invoke(key);
        }
    }
}

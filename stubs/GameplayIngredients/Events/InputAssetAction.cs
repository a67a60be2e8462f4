// Stand-in for GameplayIngredients.Events.InputAssetAction (GameplayIngredients): an input action picked from an asset by path ("Map/Action").
using System;
using UnityEngine.InputSystem;

namespace GameplayIngredients.Events
{
    [Serializable]
    public class InputAssetAction
    {
        public InputActionAsset asset;
        public string path;

        public InputAction action => asset == null || string.IsNullOrEmpty(path) ? null : asset.FindAction(path, false);
    }
}

// Stand-in for PixelCrushers.GameObjectUnityEvent (Pixel Crushers common): a UnityEvent carrying a GameObject.
using System;
using UnityEngine;
using UnityEngine.Events;

namespace PixelCrushers
{
    [Serializable]
    public class GameObjectUnityEvent : UnityEvent<GameObject> { }
}

/*
 * Marks the root Canvas for CanvasOrderInheritor. OnValidate fills Canvas from this GameObject
 * when it is empty.
 */
using UnityEngine;

namespace TalviNex.UI
{
    [RequireComponent(typeof(Canvas))]
    public class RootCanvasMarker : MonoBehaviour
    {
        [field: SerializeField] public Canvas Canvas { get; private set; }


        private void OnValidate()
        {
            if (!Canvas)
            {
                Canvas = GetComponent<Canvas>();
            }
        }
    }
}

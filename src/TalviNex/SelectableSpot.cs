using UnityEngine;

namespace TalviNex
{
    /// <summary>
    /// A place something can be put (a spawned object, a cat); while occupied, selectors pass it
    /// over.
    /// </summary>
    public abstract class SelectableSpot : MonoBehaviour
    {
        public bool IsOccupied { get; set; }

        public abstract Vector3 GetSpotPosition();
    }
}

using UnityEngine;

namespace TalviNex
{
    /// <summary>
    /// Marks the root object of an entity (player, NPC, cat, ...), so a child collider can find the
    /// object it belongs to.
    /// </summary>
    [DisallowMultipleComponent]
    public class ObjectParent : MonoBehaviour
    {
    }
}

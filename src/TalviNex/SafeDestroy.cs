using UnityEngine;

namespace TalviNex
{
    /// <summary>
    /// Destroys UI objects by first moving them here, out of their layout, so the layout and a
    /// loop over its children see them gone at once although Destroy happens at the end of the
    /// frame.
    /// </summary>
    public class SafeDestroy : MonoBehaviour
    {
        public void DestroyThrough(GameObject target)
        {
            if (!target) return;

            target.SetActive(false);
            target.transform.SetParent(transform, false);
            Destroy(target);
        }
    }
}

/*
 * Hangs whoever interacts with this object from the assigned anchor. It looks for the IHangable
 * under the interactor's object parent, or under the interactor itself when FindObjectParent
 * returns null, and logs a warning if none is found.
 */
using TalviNex.Utility;
using UnityEngine;

namespace TalviNex.Hangable
{
    public class HangableAnchorInteractableHandler : MonoBehaviour
    {
        [SerializeField] private HangableAnchor _anchor = null;

        public void UnityEvent_OnInteract(GameObject interactor, string label)
        {
            Transform parent = interactor.transform.FindObjectParent();
            if (parent == null)
            {
                parent = interactor.transform;
            }

            IHangable hangable = parent.GetComponentInChildren<IHangable>();
            if (hangable != null)
            {
                hangable.Hang(_anchor);
            }
            else
            {
                Debug.LogWarning($"[Hangable] '{interactor}'에 '{nameof(IHangable)}'이 없습니다!");
            }
        }
    }
}

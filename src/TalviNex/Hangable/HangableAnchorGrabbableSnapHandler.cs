/*
 * Bridges a grabber's snap and rise events to one anchor. When an object snaps, the IHangable
 * found on it or its children hangs from the assigned anchor, and when it rises it is released.
 * Objects without an IHangable only log a warning.
 */
using TalviNex.Grabbing;
using UnityEngine;

namespace TalviNex.Hangable
{
    public class HangableAnchorGrabbableSnapHandler : MonoBehaviour
    {
        [SerializeField] private HangableAnchor _anchor = null;

        public void UnityEvent_OnSnap(ObjectGrabber grabber, GrabbableObject grabbableObject)
        {
            IHangable hangable = grabbableObject.GetComponentInChildren<IHangable>();
            if (hangable != null)
            {
                hangable.Hang(_anchor);
            }
            else
            {
                Debug.LogWarning($"[Hangable] '{grabbableObject}'에 '{nameof(IHangable)}'이 없습니다!");
            }
        }
        public void UnityEvent_OnRise(ObjectGrabber grabber, GrabbableObject grabbableObject)
        {
            IHangable hangable = grabbableObject.GetComponentInChildren<IHangable>();
            if (hangable != null)
            {
                hangable.Release(_anchor);
            }
            else
            {
                Debug.LogWarning($"[Hangable] '{grabbableObject}'에 '{nameof(IHangable)}'이 없습니다!");
            }
        }
    }
}

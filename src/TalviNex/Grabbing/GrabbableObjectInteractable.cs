/*
 * Ties an Interactable to the GrabbableObject on its own game object or a parent, and exposes that
 * object and whether it can be grabbed now. If no GrabbableObject is found on wake-up, the
 * component logs an error and switches its game object off.
 */
using UnityEngine;
using TalviNex.Interaction;

namespace TalviNex.Grabbing
{
    /// <summary>
    /// GrabbableObject에 이벤트를 발생시키는 상호작용<br/>
    /// GrabbableObject의 이벤트는 중계만을 맡고 이벤트 콘솔로서 활용됨.
    /// </summary>
    public class GrabbableObjectInteractable : Interactable
    {
        public GrabbableObject GrabbableObject { get; private set; }

        /// <summary>
        /// False when the reference is missing or its object is destroyed, because of Unity's
        /// object-to-bool check.
        /// </summary>
        public bool IsGrabbable => GrabbableObject && GrabbableObject.IsGrabbable;

        protected override void Awake()
        {
            base.Awake();

            GrabbableObject grabbableObject = GetComponentInParent<GrabbableObject>();

            if (!grabbableObject)
            {
                Debug.LogError("[GrabbableObjectInteractable] 부모 오브젝트에 GrabbableObject 컴포넌트가 없습니다.", gameObject);

                gameObject.SetActive(false);

                return;
            }

            GrabbableObject = grabbableObject;
        }

        protected void OnDestroy()
        {
            // Drops the reference so it no longer points at the object once this component is
            // destroyed.
            GrabbableObject = null;
        }
    }
}

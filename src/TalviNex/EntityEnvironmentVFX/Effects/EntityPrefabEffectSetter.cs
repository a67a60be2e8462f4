/*
 * Watches 2D trigger contacts on its own object. When the contact's attached rigidbody is tagged
 * "Player" and has an EntityPrefabEffector somewhere in its children, entering switches that
 * effector's water-surface mode to Flowers and leaving switches it back to Common. Each switch is
 * followed by the matching UnityEvent with the collider. Contacts that fail the check do nothing
 * and raise no event.
 */
using TalviNex.EntityEnvironmentVFX.Data;
using System;
using UnityEngine;
using UnityEngine.Events;

namespace TalviNex.EntityEnvironmentVFX.Effects
{
    /// <summary>
    /// <para>"대상"에게 엔티티 프리펩 이펙트를 적용할 수 있는 인터페이스에 대해서
    /// 적용시키는 컴포넌트입니다.</para>
    /// <para>대상은 'Player' 태그에 OnTriggerEnter2D와 OnTriggerExit2D로 감지합니다.</para>
    /// </summary>
    [Obsolete]
    [RequireComponent(typeof(Rigidbody2D), typeof(Collider2D))]
    public class EntityPrefabEffectSetter : MonoBehaviour
    {
        [field: SerializeField] public UnityEvent<Collider2D> OnEffectorEnter { get; private set; }
        [field: SerializeField] public UnityEvent<Collider2D> OnEffectorExit { get; private set; }


        #region MONOBEHAVIOUR_CALLBACK
        /// <summary>
        /// The mode is set before OnEffectorEnter fires, so listeners already see the Flowers mode.
        /// </summary>
        void OnTriggerEnter2D(Collider2D collider)
        {
            EntityPrefabEffector effector;
            if (!TryFetchEffector(collider, out effector))
            {
                return;
            }

            effector.SetWaterSurfaceMode(WaterSurfaceVFXMode.Flowers);
            OnEffectorEnter?.Invoke(collider);
        }

        /// <summary>
        /// Leaving always resets to Common, even if another trigger still overlaps the player.
        /// </summary>
        void OnTriggerExit2D(Collider2D collider)
        {
            EntityPrefabEffector effector;
            if (!TryFetchEffector(collider, out effector))
            {
                return;
            }

            effector.SetWaterSurfaceMode(WaterSurfaceVFXMode.Common);
            OnEffectorExit?.Invoke(collider);
        }
        #endregion MONOBEHAVIOUR_CALLBACK

        #region PRIVATE_METHOD
        private bool TryFetchEffector(Collider2D collider, out EntityPrefabEffector effector)
        {
            effector = null;
            // The tag is checked on the attached rigidbody, not on the collider that touched the
            // trigger. Colliders with no rigidbody are rejected.
            Rigidbody2D rigidbody = collider.attachedRigidbody;
            if (!rigidbody
                || !rigidbody.CompareTag("Player")
            )
            {
                return false;
            }

            // Passing true also finds the effector on inactive child objects.
            effector = rigidbody.GetComponentInChildren<EntityPrefabEffector>(true);

            // The Unity object's implicit bool conversion returns false when no effector was
            // found.
            return effector;
        }
        #endregion PRIVATE_METHOD
    }
}

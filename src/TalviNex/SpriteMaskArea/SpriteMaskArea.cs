/*
 * Changes how 2D objects interact with sprite masks while they are inside a trigger area. Entering
 * applies the configured mask, and leaving resets it to None. The change reaches an object through
 * any ISpriteMaskReceiver on the collider's own object.
 */
using NaughtyAttributes;
using UnityEngine;

namespace TalviNex.SpriteMaskArea
{
    public class SpriteMaskArea : MonoBehaviour
    {
        /// <summary>
        /// Overlapping areas misbehave because leaving either one resets the mask to None while the
        /// object is still inside the other.
        /// </summary>
        [InfoBox("SpriteMaskArea 끼리는 겹쳐두지 않아야 합니다.", EInfoBoxType.Warning)]
        [SerializeField, Label("입장할 때 적용할 마스크")]
        private SpriteMaskInteraction _maskOnEnter;

        private void OnTriggerEnter2D(Collider2D other)
        {
            TrySetSpriteMask(other, _maskOnEnter);
        }

        private void OnTriggerExit2D(Collider2D other)
        {
            TrySetSpriteMask(other,SpriteMaskInteraction.None);
        }

        private void TrySetSpriteMask(Collider2D other, SpriteMaskInteraction spriteMaskInteraction)
        {
            if (!IsValidCollider(other))
                return;
                
            if (other.TryGetComponent(out ISpriteMaskReceiver spriteMaskOcclusion))
            {
                spriteMaskOcclusion.SetSpriteMask(spriteMaskInteraction);
            }
        }
        
        private bool IsValidCollider(Collider2D other)
        {
            // Trigger colliders are skipped, so only solid colliders switch masks.
            if (other.isTrigger)
                return false;
                
            // Only a collider on the same object as its Rigidbody2D counts, so colliders on child
            // objects of a body are ignored.
            return other.attachedRigidbody && 
                   other.attachedRigidbody.gameObject == other.gameObject;
        }
    }
}

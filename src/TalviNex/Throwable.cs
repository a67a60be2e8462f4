/*
 * Projectile that flies straight and, on a hit or timeout, spawns the item's "Product"
 * PotionProduct. Initialize must run before StartMove; it sets ignored collisions, item, target
 * layers and the icon. Move translates each frame for duration seconds while spinning the sprite
 * child, then explodes. A trigger on a target layer at the same layered Z also explodes. Explosion
 * stops the movement coroutine, spawns the product at the sprite's position and destroys this
 * object, and _alreadyExploded makes later calls do nothing.
 */
using System.Collections;
using Opsive.UltimateInventorySystem.Core;
using Opsive.UltimateInventorySystem.Core.AttributeSystem;
using TalviNex.Core;
using TalviNex.Layered2DSystem;
using UnityEngine;

namespace TalviNex
{
    public class Throwable : MonoBehaviour
    {
        public Collider2D Collider2D => _collider2D;
        
        [SerializeField] private SpriteRenderer _spriteRenderer;
        [SerializeField] private Collider2D _collider2D;

        private LayerMask _targetLayers;
        private bool _alreadyExploded = false;
        private Item _item;
        /// <summary>
        /// Kept so Explosion can stop the running movement.
        /// </summary>
        private IEnumerator _moveCoroutine;

        public void Initialize(Item item, LayerMask targetLayers, Collider2D[] ignoreColliders)
        {
            // Ignoring the thrower's colliders keeps the projectile from hitting its own thrower
            // at spawn.
            foreach (Collider2D col in ignoreColliders)
            {
                Physics2D.IgnoreCollision(_collider2D, col);
            }

            _item = item;
            _targetLayers = targetLayers;
            _spriteRenderer.sprite = Core.ContentDatabase.InventoryPredefinedRule.Default.GetItemIcon(item);
        }

        public void StartMove(float rotationSpeed, float duration, Vector3 direction, float speed, float heightOffset)
        {
            FixYLocationByDirection(direction, heightOffset);
            _moveCoroutine = Move(rotationSpeed, duration, direction, speed);
            StartCoroutine(_moveCoroutine);
        }
        
        private IEnumerator Move(float rotationSpeed, float duration, Vector3 direction, float speed)
        {
            _spriteRenderer.transform.rotation = Quaternion.identity;
            // Direction is normalized by the caller, so translation has length speed units per
            // second.
            Vector3 translation = speed * direction;
            float elapsedTime = 0f;

            while (elapsedTime < duration)
            {
                // Yields first, so the first step happens on the next frame and elapsed time is
                // counted after each frame.
                yield return null;
                elapsedTime += UnityEngine.Time.deltaTime;
                // The cast to Vector2 drops z, so the object keeps its layered depth while moving.
                transform.Translate((Vector2)translation * UnityEngine.Time.deltaTime);
                // Spins opposite to horizontal travel; rightward x gives a negative angle
                // (clockwise). With rotationSpeed 4 at 60 fps that is -24 degrees per frame, four
                // turns per second.
                _spriteRenderer.transform.Rotate(Vector3.forward, Mathf.Sign(translation.x) * (-360 * rotationSpeed * UnityEngine.Time.deltaTime));
            }
            
            // Reaching duration without a hit explodes with no hit object.
            Explosion(null);
        }

        private void OnTriggerEnter2D(Collider2D other)
        {
            if (_targetLayers != (_targetLayers | (1 << other.gameObject.layer)))
                return;

            // Objects on another layered Z position are passed through.
            if (!Layered2DPhysics.IsSameZPosition(transform.position.z, other.transform.position.z))
                return;
            
            Explosion(other.gameObject);
        }

        /// <summary>
        /// 이 방식은 일단 코루틴을 멈추고 폭발하므로 Update문 사이에서 일어나는 문제는, 여러 번 터지지 않고 한 번만 터짐         
        /// </summary>
        public void Explosion(GameObject hitObject)
        {
            // Stopping the coroutine first prevents Move from calling Explosion again later.
            if (_moveCoroutine != null)
            {
                StopCoroutine(_moveCoroutine);
                _moveCoroutine = null;
            }

            if (_alreadyExploded)
                return;

            // Items without a "Product" value explode with no spawned product.
            PotionProduct potionProduct = _item.GetAttribute<Attribute<PotionProduct>>("Product", true, true).GetValue();

            if (potionProduct != null)
            {
                // Spawned at the sprite's position, which includes the height offset.
                var product = Instantiate(potionProduct, _spriteRenderer.transform.position, Quaternion.identity);
                product.Initialize(_item);
            }

            Destroy(gameObject);
            // Destroy takes effect at the end of the frame, so this flag still guards a second
            // trigger in the same frame.
            _alreadyExploded = true;
        }

        private void FixYLocationByDirection(Vector3 direction, float heightOffset)
        {
            // Raises only the sprite child by heightOffset in local space; this object's position,
            // which Move translates, stays unchanged. The offset adds up if called more than once.
            _spriteRenderer.transform.localPosition += Vector3.up * heightOffset;
        }
    }
}

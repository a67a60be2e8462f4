/*
 * Trigger object that applies its PotionEffectSet to each object entering it. Initialize stores
 * the item passed to every effect. Each entering collider is resolved to its object parent, and
 * each parent is handled at most once through a blacklist. Player-tagged targets get no effects.
 * For others, each effect is applied and a "PotionProductReceived" message goes to the collider's
 * status effect handler.
 */
using System.Collections.Generic;
using Opsive.UltimateInventorySystem.Core;
using TalviNex.Utility;
using UnityEngine;

namespace TalviNex
{
    public class PotionProduct : MonoBehaviour
    {
        [SerializeField] private PotionEffectSet _potionEffectSet;

        /// <summary>
        /// Default mask includes layer 16 only.
        /// </summary>
        [SerializeField] LayerMask _layersAffectedByPotion =
            (1 << 16);
        
        private Item _item = null;
        /// <summary>
        /// Holds every target already handled, including skipped Player targets, so a target with
        /// several colliders is affected once.
        /// </summary>
        private HashSet<GameObject> _blacklist = new HashSet<GameObject>();

        public void Initialize(Item item)
        {
            _item = item;
        }

        private void OnTriggerEnter2D(Collider2D other)
        {
            Transform target = other.transform.FindObjectParent();
            if (target == null)
                return;
            
            // A second collider of a handled target returns here.
            if (_blacklist.Contains(target.gameObject) == true)
                return;

            // OR-ing the layer bit leaves the mask unchanged only if the bit is already set: layer
            // 16 passes the default mask, layer 3 returns.
            if ((_layersAffectedByPotion != (_layersAffectedByPotion | (1 << other.gameObject.layer))) == true)
                return;

            if (_potionEffectSet != null)
            {
                if (target.CompareTag("Player"))
                {
                    Debug.Log("엘리는 던지는 물약 효과를 받지 않아요.");
                }
                else
                {
                    foreach (PotionEffect potionEffect in _potionEffectSet.PotionEffects)
                    {
                        potionEffect.Apply(target.gameObject, _item);

                        // The handler is looked up on the collider's own object, not on the
                        // resolved parent target, and the message is sent once per effect.
                        StatusEffectHandler statusEffectHandler = StatusEffectUtility.GetStatusEffectHandler(other.gameObject);
                        if (statusEffectHandler)
                        {
                            // DontRequireReceiver avoids an error when no component on that object
                            // has the method.
                            statusEffectHandler.SendMessage("PotionProductReceived", this, SendMessageOptions.DontRequireReceiver);
                        }
                    }
                }
            }

            // 한 번에 여러 번 효과를 받는 버그를 수정함
            _blacklist.Add(target.gameObject);
        }
    }
}

/*
 * Relays the "PotionProductReceived" message from PotionProduct into a UnityEvent carrying the
 * product.
 */
using UnityEngine;
using UnityEngine.Events;

namespace TalviNex
{
    [RequireComponent(typeof(StatusEffectHandler))]
    public class PotionProductReceiver : MonoBehaviour
    {
        public UnityEvent<PotionProduct> OnPotionProductReceive = new();
        
        /// <summary>
        /// Reached only by name through SendMessage, so renaming it stops delivery without any
        /// compile error.
        /// </summary>
        private void PotionProductReceived(PotionProduct potionProduct)
        {
            OnPotionProductReceive?.Invoke(potionProduct);
        }
    }
}

using UnityEngine;
using UnityEngine.Events;

namespace TalviNex
{
    /// <summary>
    /// Hears the noises NoiseManager spreads within its range and raises OnHear for each.
    /// </summary>
    public class NoiseListener : MonoBehaviour
    {
        [SerializeField, Min(0f)] private float _hearingRange = 5f;

        public UnityEvent<NoiseData> OnHear = new UnityEvent<NoiseData>();

        public float HearingRange => _hearingRange;

        private void OnEnable()
        {
            NoiseManager.Register(this);
        }

        private void OnDisable()
        {
            NoiseManager.Unregister(this);
        }

        /// <summary>
        /// Hears the noise if it is within range; the power falls off with distance.
        /// </summary>
        public bool TryHear(string entityKind, string tag, Vector3 position, Area location)
        {
            float distance = Vector2.Distance(transform.position, position);
            if (distance > _hearingRange)
                return false;

            float power = _hearingRange > 0f ? 1f - distance / _hearingRange : 1f;
            OnHear?.Invoke(new NoiseData(entityKind, tag, position, location, power));
            return true;
        }

        private void OnDrawGizmosSelected()
        {
            Gizmos.color = Color.cyan;
            Gizmos.DrawWireSphere(transform.position, _hearingRange);
        }
    }
}

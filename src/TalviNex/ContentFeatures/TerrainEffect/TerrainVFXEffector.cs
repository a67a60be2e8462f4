/*
 * Switches emission on or off for a set of particle systems and raises a matching UnityEvent, so
 * one call starts or stops a terrain effect's visuals.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Serialization;

namespace TalviNex.ContentFeatures.TerrainEffect
{
    public class TerrainVFXEffector : MonoBehaviour
    {
        [SerializeField]
        private ParticleSystem[] _particleSystems;

        [SerializeField]
        private UnityEvent _onEnable;

        [SerializeField]
        private UnityEvent _onDisable;

        public void SetEnabled()
        {
            foreach (var particleSystem in _particleSystems)
            {
                // The emission module is a struct, but setting enabled on it writes through to the
                // particle system it came from.
                var emission = particleSystem.emission;
                emission.enabled = true;
            }

            _onEnable?.Invoke();
        }

        public void SetDisabled()
        {
            foreach (var particleSystem in _particleSystems)
            {
                var emission = particleSystem.emission;
                emission.enabled = false;
            }

            _onDisable?.Invoke();
        }
    }
}

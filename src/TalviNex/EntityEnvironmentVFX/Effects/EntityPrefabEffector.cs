/*
 * Switches between two water-surface effect objects and restarts child particle systems after a
 * teleport. SetWaterSurfaceMode turns both effect objects off and then activates exactly one, so
 * only one shows at a time. Awake and every OnEnable reset the choice to Common, and OnDisable
 * hides both. Awake also caches every child ParticleSystem, inactive ones included. The teleport
 * handler stops them and, one frame later, plays them again, skipping any listed in
 * _excludeParticleSystems.
 */
namespace TalviNex.EntityEnvironmentVFX.Effects
{
    using NaughtyAttributes;
    using System;
    using System.Collections;
    using System.Linq;
    using UnityEngine;
    using UnityEngine.Events;

    /// <summary>
    /// 프리팹안에 파티클 등을 통합적으로 제어한다.
    /// </summary>
    [Obsolete]
    public class EntityPrefabEffector : MonoBehaviour
    {
        [SerializeField]
        private GameObject _commonWaterSurfaceEffect = null;

        [SerializeField]
        private GameObject _flowerWaterSurfaceEffect = null;

        [SerializeField]
        private ParticleSystem[] _excludeParticleSystems = null;

        [SerializeField]
        private UnityEvent<WaterSurfaceVFXMode> _onWaterSurfaceModeChanged = new();

        /// <summary>
        /// Filled once in Awake with inactive children included, so particle systems added to the
        /// hierarchy afterwards are not in it.
        /// </summary>
        private ParticleSystem[] _childParticles = null;

        private void Awake()
        {
            SetWaterSurfaceMode(WaterSurfaceVFXMode.Common);
            _childParticles = GetComponentsInChildren<ParticleSystem>(true);
        }

        private void OnEnable()
        {
            SetWaterSurfaceMode(WaterSurfaceVFXMode.Common);
        }

        private void OnDisable()
        {
            _commonWaterSurfaceEffect.SetActive(false);
            _flowerWaterSurfaceEffect.SetActive(false);
        }

        // ComputeParticle은 집게로 규격화된 위치를 가지고 있으므로 이동해도 이동하지 않는다.
        // 그래서 스스로 풀 리스타트를 해야한다.
        private void OnTeleportCompleted()
        {
            foreach (ParticleSystem ps in _childParticles)
            {
                if (ps && !_excludeParticleSystems.Contains(ps))
                {
                    ps.Stop();
                }
            }

            // Play is deferred by one frame through the coroutine instead of following Stop within
            // the same call.
            StartCoroutine(RestartParticlesDelayed());
        }

        private IEnumerator RestartParticlesDelayed()
        {
            yield return null;
            foreach (ParticleSystem ps in _childParticles)
            {
                // The same null and exclusion test as in OnTeleportCompleted, so the systems
                // stopped there are the ones played again.
                if (ps && !_excludeParticleSystems.Contains(ps))
                {
                    ps.Play();
                }
            }
        }

        public void SetWaterSurfaceMode(WaterSurfaceVFXMode mode)
        {
            _commonWaterSurfaceEffect.SetActive(false);
            _flowerWaterSurfaceEffect.SetActive(false);

            // Any mode other than Flowers, including Common, falls to the default branch and shows
            // the common effect.
            switch (mode)
            {
                case WaterSurfaceVFXMode.Flowers:
                    _flowerWaterSurfaceEffect.SetActive(true);
                    break;
                default:
                    _commonWaterSurfaceEffect.SetActive(true);
                    break;
            }
        }

        [Button]
        private void CommonMode()
        {
            SetWaterSurfaceMode(WaterSurfaceVFXMode.Common);
        }

        [Button]
        private void FlowerMode()
        {
            SetWaterSurfaceMode(WaterSurfaceVFXMode.Flowers);
        }
    }
}

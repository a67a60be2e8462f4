/*
 * A terrain feature that shows an effect prefab while its terrain is active. The serialized
 * instance is a template; Create builds a copy for each owner, which instantiates the prefab under
 * a named child of the owner, or under the owner when no such child exists. The copy's enable and
 * disable calls forward to TerrainVFXEffector, and its OnDestroy removes the instance.
 */
using NaughtyAttributes;
using TalviNex.Terrain;
using UnityEngine;

namespace TalviNex.ContentFeatures.TerrainEffect
{
    [System.Serializable]
    public class VFXEffectorFeature : ITerrainFeature
    {
        [SerializeField]
        [Label("이펙트 프리펩")]
        [InfoBox("TerrainVFXEffector 컴포넌트가 부착 된 프리펩이어야 합니다.", EInfoBoxType.Warning)]
        private TerrainVFXEffector _emitterPrefab;

        [SerializeField]
        [Label("프리펩을 담을 트랜스폼 이름")]
        [InfoBox("해당하는 트랜스폼을 찾지 못한 경우, TerrainFeatureHandler 컴포넌트가 부착 된 오브젝트에 생성합니다.", EInfoBoxType.Normal)]
        private string _destinationTransformName = "VFXEffects";

        /// <summary>
        /// Set only on copies made by Create; on the serialized template it stays null.
        /// </summary>
        private TerrainFeatureHandler _owner;

        private Transform _ownerTransform;
        private Transform _ownerVFXContainer;

        // 우리가 인스턴스화 한 프리펩 컴포넌트
        private TerrainVFXEffector _instancedEmitterPrefab;

        public VFXEffectorFeature()
        {
        }

        private VFXEffectorFeature(VFXEffectorFeature source, TerrainFeatureHandler owner, TerrainData targetTerrain)
        {
            _owner = owner;

            _ownerTransform = owner.transform;
            // A null result from Find sends the instance to the owner transform below.
            _ownerVFXContainer = _ownerTransform.Find(source._destinationTransformName);

            // 프리펩 능력 복사
            _emitterPrefab = source._emitterPrefab;

            // Without a prefab no instance is made, and the lifecycle methods then do nothing.
            if (_ownerTransform && _emitterPrefab)
            {
                // 사용 할 이펙트 컨테이너 능력 확인
                Transform usingVFXContainer = _ownerVFXContainer && _ownerVFXContainer ? _ownerVFXContainer : _ownerTransform;

                _instancedEmitterPrefab = Object.Instantiate(_emitterPrefab.gameObject, usingVFXContainer).GetComponent<TerrainVFXEffector>();
                // Appends the terrain name, so prefab "Dust" on terrain "Sand" becomes "Dust
                // (Sand)", which tells apart instances for different terrains on one owner.
                _instancedEmitterPrefab.gameObject.name = $"{_emitterPrefab.gameObject.name} ({targetTerrain.Name})";
            }
        }

        ITerrainFeature ITerrainFeature.Create(TerrainFeatureHandler owner, TerrainData targetTerrain)
        {
            return new VFXEffectorFeature(this, owner, targetTerrain);
        }

        void ITerrainFeature.OnEnable()
        {
            if (_instancedEmitterPrefab)
            {
                _instancedEmitterPrefab.SetEnabled();
            }
        }

        void ITerrainFeature.Update()
        {
        }

        void ITerrainFeature.OnDisable()
        {
            if (_instancedEmitterPrefab)
            {
                _instancedEmitterPrefab.SetDisabled();
            }
        }

        // 오브젝트에 부착 된 컴포넌트가 파괴 될 때
        void ITerrainFeature.OnDestroy()
        {
            if (_instancedEmitterPrefab)
            {
                Object.Destroy(_instancedEmitterPrefab.gameObject);
                // Cleared so that later enable or disable calls skip the destroyed instance.
                _instancedEmitterPrefab = null;
            }

            _ownerTransform = null;
        }
    }
}

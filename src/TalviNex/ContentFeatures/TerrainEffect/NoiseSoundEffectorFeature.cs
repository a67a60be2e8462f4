/*
 * Each owner gets its own copy of a serialized template that holds one audio ID per sound kind,
 * made through ITerrainFeature.Create and bound to a TerrainFeatureHandler. When that owner
 * implements ISignalEmitter, the copy subscribes PlayNoiseSound to the owner's signal on enable
 * and unsubscribes on disable. Each signal maps its SoundType to the matching ID and plays it
 * through AudioController at the owner's position at that moment. OnDestroy drops the cached
 * transform and emitter, so any later play falls back to the world origin.
 */
using NaughtyAttributes;
using System.Runtime.CompilerServices;
using TalviNex.Terrain;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Serialization;

namespace TalviNex.ContentFeatures.TerrainEffect
{
    /// <summary>
    /// 소유자가 보내는 신호에 따라 노이즈 효과음을 재생합니다.
    /// </summary>
    [System.Serializable]
    public class NoiseSoundEffectorFeature : ITerrainFeature
    {
        /// <summary>
        /// 노이즈 효과음 재생 요청 신호를 외부로 노출합니다.
        /// </summary>
        public interface ISignalEmitter
        {
            event UnityAction<SoundType> Signal_RequestPlayNoiseSound;
        }

        /// <summary>
        /// Each member picks one AudioID property in PlayNoiseSound; a member added here without a
        /// matching case plays nothing, because the switch has no default branch.
        /// </summary>
        public enum SoundType
        {
            FootstepLight,
            FootstepNeutral,
            FootstepHeavy,
            Jump, Land, Climb, Friction, Blow
        }

        [field: SerializeField]
        [field: Label("가볍게 밟을 때"), AllowNesting]
        public string AudioID_FootstepLight { get; private set; }

        /// <summary>
        /// FormerlySerializedAs keeps assets that stored the older field name loading their value
        /// into the neutral footstep ID.
        /// </summary>
        [field: SerializeField, FormerlySerializedAs("_soundID")]
        [field: Label("일반적으로 밟을 때"), AllowNesting]
        public string AudioID_FootstepNeutral { get; private set; }

        [field: SerializeField]
        [field: Label("강하게 밟을 때"), AllowNesting]
        public string AudioID_FootstepHeavy { get; private set; }

        [field: SerializeField]
        [field: Label("뛰었을 때"), AllowNesting]
        public string AudioID_Jump { get; private set; }

        [field: SerializeField]
        [field: Label("착지했을 때"), AllowNesting]
        public string AudioID_Land { get; private set; }

        [field: SerializeField]
        [field: Label("측면을 잡았을 때"), AllowNesting]
        public string AudioID_Climb { get; private set; }

        [field: SerializeField]
        [field: Label("마찰이 일어날 때"), AllowNesting]
        public string AudioID_Friction { get; private set; }

        [field: SerializeField]
        [field: Label("바람이 불 때"), AllowNesting]
        public string AudioID_Blow { get; private set; }

        /// <summary>
        /// Tested with Unity's bool conversion in OnEnable and OnDisable, so an owner that has been
        /// destroyed skips both subscribing and unsubscribing.
        /// </summary>
        private TerrainFeatureHandler _owner;
        private Transform _ownerTransform;

        private ISignalEmitter _emitter;
        /// <summary>
        /// Set only by the copying constructor, so the template built by the parameterless
        /// constructor keeps it false and its OnEnable and OnDisable do nothing.
        /// </summary>
        private bool _isEmitterValid;

        /// <summary>
        /// Used for the serialized template, whose audio IDs are filled in by Unity serialization;
        /// it has no owner or emitter.
        /// </summary>
        public NoiseSoundEffectorFeature()
        {
        }

        /// <summary>
        /// Builds the per-owner instance; the template passed as source is left unbound, so it can
        /// create further instances for other owners.
        /// </summary>
        NoiseSoundEffectorFeature(NoiseSoundEffectorFeature source, TerrainFeatureHandler owner, TerrainData targetTerrain)
        {
            _owner = owner;

            // The transform is cached once here, so owner must not be null when Create is called.
            _ownerTransform = owner.transform;

            _isEmitterValid = false;

            // Only an owner that emits signals can drive sounds; otherwise this feature stays
            // silent.
            if (owner is ISignalEmitter ownerAsEmitter)
            {
                _emitter = ownerAsEmitter;
                _isEmitterValid = true;
            }

            // The IDs are copied from the template, so every instance made from one template plays
            // the same set of sounds.
            AudioID_FootstepLight = source.AudioID_FootstepLight;
            AudioID_FootstepNeutral = source.AudioID_FootstepNeutral;
            AudioID_FootstepHeavy = source.AudioID_FootstepHeavy;
            AudioID_Jump = source.AudioID_Jump;
            AudioID_Land = source.AudioID_Land;
            AudioID_Climb = source.AudioID_Climb;
            AudioID_Friction = source.AudioID_Friction;
            AudioID_Blow = source.AudioID_Blow;
        }

        /// <summary>
        /// Reachable only through the ITerrainFeature interface; the current object serves as the
        /// template for the new instance.
        /// </summary>
        ITerrainFeature ITerrainFeature.Create(TerrainFeatureHandler owner, TerrainData targetTerrain)
        {
            return new NoiseSoundEffectorFeature(this, owner, targetTerrain);
        }

        /// <summary>
        /// Subscribing here and unsubscribing in OnDisable keeps the handler from being added twice
        /// when the owner is toggled.
        /// </summary>
        void ITerrainFeature.OnEnable()
        {
            if (_isEmitterValid && _owner)
            {
                _emitter.Signal_RequestPlayNoiseSound -= PlayNoiseSound;
                _emitter.Signal_RequestPlayNoiseSound += PlayNoiseSound;
            }
        }

        void ITerrainFeature.Update()
        {
        }

        void ITerrainFeature.OnDisable()
        {
            if (_isEmitterValid && _owner)
            {
                _emitter.Signal_RequestPlayNoiseSound -= PlayNoiseSound;
            }
        }

        /// <summary>
        /// Public, so callers can also trigger a sound directly without raising the owner's signal.
        /// </summary>
        public void PlayNoiseSound(SoundType type)
        {
            switch (type)
            {
                case SoundType.FootstepLight:
                    PlaySound(AudioID_FootstepLight);
                    break;
                case SoundType.FootstepNeutral:
                    PlaySound(AudioID_FootstepNeutral);
                    break;
                case SoundType.FootstepHeavy:
                    PlaySound(AudioID_FootstepHeavy);
                    break;
                case SoundType.Jump:
                    PlaySound(AudioID_Jump);
                    break;
                case SoundType.Land:
                    PlaySound(AudioID_Land);
                    break;
                case SoundType.Climb:
                    PlaySound(AudioID_Climb);
                    break;
                case SoundType.Friction:
                    PlaySound(AudioID_Friction);
                    break;
                case SoundType.Blow:
                    PlaySound(AudioID_Blow);
                    break;
            }
        }

        private void PlaySound(string audioID)
        {
            // An empty ID means no sound is set up for that event, so nothing is played.
            if (string.IsNullOrEmpty(audioID))
            {
                return;
            }

            // The position is read at play time, so a footstep plays wherever the owner stands at
            // that frame rather than where it was when the feature was created.
            AudioController.Play(audioID, _ownerPosition);
        }

        void ITerrainFeature.OnDestroy()
        {
            _ownerTransform = null;
            _emitter = null;
        }

        /// <summary>
        /// Once the owner transform is destroyed or cleared, the sound plays at the world origin.
        /// </summary>
        Vector3 _ownerPosition
        {
            get
            {
                // Unity's overloaded comparison treats a destroyed transform as false as well as a
                // null reference, so both cases return Vector3.zero.
                if (_ownerTransform == false)
                {
                    return Vector3.zero;
                }

                return _ownerTransform.position;
            }
        }
    }
}

/*
 * Turns a movement speed into one of three footstep sound types and raises it as an event for
 * listeners to play. Two serialized thresholds split the speed range, and OnValidate keeps the
 * lower one from exceeding the upper.
 */
using TalviNex.Terrain;

using System.Runtime.CompilerServices;

using UnityEngine;
using UnityEngine.Events;

namespace TalviNex.ContentFeatures.TerrainEffect
{
    /// <summary>
    /// 대상 지형의 효과를 적용할 능력을 갖는 플레이어, NPC를 표현하는 클래스입니다.
    /// </summary>
    public class EntityTerrainFeatureHandler : TerrainFeatureHandler, NoiseSoundEffectorFeature.ISignalEmitter
    {
        public event UnityAction<NoiseSoundEffectorFeature.SoundType> Signal_RequestPlayNoiseSound;

        [field: SerializeField]
        public float MinimumMoveSpeed { get; private set; } = 1f;
        [field: SerializeField]
        public float MaximumMoveSpeed { get; private set; } = 2f;

        private const string GROUP_FOOTSTEP = "발 관련 효과";

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private void RequestPlayNoiseSound(NoiseSoundEffectorFeature.SoundType type)
        {
            // With no subscriber the request does nothing.
            Signal_RequestPlayNoiseSound?.Invoke(type);
        }

        protected override void OnValidate()
        {
            base.OnValidate();

            // If Min 3 and Max 2 are entered, Min becomes 2 and Max stays 2.
            MinimumMoveSpeed = Mathf.Min(MinimumMoveSpeed, MaximumMoveSpeed);
            MaximumMoveSpeed = Mathf.Max(MinimumMoveSpeed, MaximumMoveSpeed);
        }

        public void EmitFootstepEffect(float moveSpeed)
        {
            // With the defaults 1 and 2, a speed of 0.5 is light, 1.5 is neutral, and 2 or more is
            // heavy.
            if (moveSpeed < MinimumMoveSpeed)
            {
                RequestPlayNoiseSound(NoiseSoundEffectorFeature.SoundType.FootstepLight);
            }
            else if (moveSpeed < MaximumMoveSpeed)
            {
                RequestPlayNoiseSound(NoiseSoundEffectorFeature.SoundType.FootstepNeutral);
            }
            else
            {
                RequestPlayNoiseSound(NoiseSoundEffectorFeature.SoundType.FootstepHeavy);
            }
        }

        [System.Obsolete("이 메서드는 레거시 동작을 지원하기 위해 임시로 만들어져 있습니다.")]
        public void PlayFootstepSound()
        {
            // EmitFootstepEffect 메서드에 의해 대체되었습니다.
            EmitFootstepEffect(MinimumMoveSpeed + ((MaximumMoveSpeed - MinimumMoveSpeed) / 2));
        }
    }
}

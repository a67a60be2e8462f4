/*
 * Per-state settings that InteractableWaterPlatformArea reads on entering a state: interaction,
 * rigidbody freezing, path movement, the sinking animation, and the events fired on entering and
 * leaving.
 */
using System;
using NaughtyAttributes;
using UnityEngine;
using UnityEngine.Events;

namespace TalviNex
{
    [Serializable]
    public class WaterPlatformAreaStateInformation
    {
        /// <summary>
        /// When true, position is frozen as well as rotation.
        /// </summary>
        [field: SerializeField, Label("물리 움직임 적용")] public bool IsFreeze { get; private set; }
        [field: SerializeField, Label("이동")] public bool IsMoving { get; private set; }
        [field: SerializeField, Label("가라앉기 효과")] public bool IsSinking { get; private set; }
        [field: SerializeField, Label("상호작용 실행")] public bool CanInteract { get; private set; }
        [field: SerializeField] public UnityEvent OnStateStart { get; private set; }
        [field: SerializeField] public UnityEvent OnStateEnd { get; private set; }
    }

}

/*
 * Moves a destination marker to the target set for the current machine state, and forwards the
 * interactable's interact event to the machine. The listener is added on enable and removed on
 * disable, so interactions only reach the machine while this component is enabled. The position is
 * applied again on Awake and after load, so a restored state also moves the marker. IsInteractable
 * toggles the interactable's game object, and TooltipString swaps the localized tooltip reference.
 */
using NaughtyAttributes;
using TalviNex.Interaction;
using TalviNex.Manufacture.Module.Progression;
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.Localization.Components;

namespace TalviNex.Manufacture.Module
{
    public sealed class ManufactureInteractorModule : ManufactureMachineModule
    {
        #region 설정

        [field: Header("설정")]
        [field: SerializeField, Label("대기 상태 목적지")]
        public Transform IdleStateDestination { get; private set; }

        [field: SerializeField, Label("작동 상태 목적지")]
        public Transform WorkingStateDestination { get; private set; }

        [field: SerializeField, Label("가공 완료 상태 목적지")]
        public Transform FinishedStateDestination { get; private set; }

        #endregion

        #region 의존 기능

        [field: Header("의존 기능")]
        [field: SerializeField, Label("인터렉션 컴포넌트"), Required(
            "Interactable가 있는 게임 오브젝트를 자식으로 두거나 필드에 직접 지정하세요.")]
        public Interactable Interactable { get; private set; }

        [field: SerializeField, Label("툴팁 로컬 테이블 이벤트")]
        public LocalizeStringEvent TooltipStringEvent { get; private set; }

        [field: SerializeField, Label("목적지 지정자")]
        public Transform Destination { get; private set; }

        #endregion

        /// <summary>
        /// Reads and writes the LocalizeStringEvent's reference directly, so TooltipStringEvent
        /// must be assigned.
        /// </summary>
        public LocalizedString TooltipString
        {
            get => TooltipStringEvent.StringReference;
            set => TooltipStringEvent.StringReference = value;
        }

        /// <summary>
        /// Tied to the game object's own active flag, so disabling it also hides the interactable
        /// and stops it from being used.
        /// </summary>
        public bool IsInteractable
        {
            get => Interactable.gameObject.activeSelf;
            set => Interactable.gameObject.SetActive(value);
        }

        protected override void FetchAllDependencies()
        {
            base.FetchAllDependencies();

            if (!Interactable)
            {
                Interactable = GetComponentInChildren<Interactable>();
            }
        }

        /// <summary>
        /// Machine must already be serialized here, because dependencies are only fetched in the
        /// editor through OnValidate or the inspector button.
        /// </summary>
        private void Awake()
        {
            OnMachineStateChanged(Machine.State);
        }

        private void OnEnable()
        {
            Interactable.OnInteract.AddListener(OnInteract);
        }

        private void OnDisable()
        {
            Interactable.OnInteract.RemoveListener(OnInteract);
        }

        internal override void OnMachineStateChanged(ManufactureProgressionState state,
            bool initialize = false)
        {
            // Starting from the current position means a state with no target, or any other state,
            // leaves the marker where it is.
            var destination = Destination.position;

            switch (state)
            {
                case ManufactureProgressionState.Idle:
                    if (IdleStateDestination)
                    {
                        destination = IdleStateDestination.position;
                    }

                    break;

                case ManufactureProgressionState.Working:
                    if (WorkingStateDestination)
                    {
                        destination = WorkingStateDestination.position;
                    }

                    break;

                case ManufactureProgressionState.Finished:
                    if (FinishedStateDestination)
                    {
                        destination = FinishedStateDestination.position;
                    }

                    break;
            }

            Destination.position = destination;
        }

        /// <summary>
        /// The sender and label are ignored; every interaction is simply passed on to the machine.
        /// </summary>
        private void OnInteract(GameObject sender, string label)
        {
            Machine.OnInteract();
        }

        public override void OnLoad()
        {
            OnMachineStateChanged(Machine.State);
        }
    }
}

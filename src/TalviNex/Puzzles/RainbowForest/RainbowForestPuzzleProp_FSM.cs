/*
 * Connects a rainbow forest puzzle prop to whatever weight object is hung on it or released from
 * it. UnityEvent and FSM callbacks are turned into IWeightObjectEvent calls on the target object
 * through ExecuteEvents, with the prop's own transform and its hanging or landing point passed
 * along. Interaction callbacks locate the weight component under the interactor's object parent,
 * while grab callbacks use the grabbed object directly. The file also holds a NodeCanvas action
 * that sets or toggles a game object's active state and stores the previous state on the
 * blackboard.
 */
using DG.Tweening;
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using TalviNex.Grabbing;
using TalviNex.Utility;
using UnityEngine;
using UnityEngine.EventSystems;
using Weight = TalviNex.Puzzles.RainbowForest.Weight;

namespace TalviNex.Puzzles.RainbowForest
{
    public class RainbowForestPuzzlePropFSMBridge : MonoBehaviour
    {
        [SerializeField] private Transform _hangingPointTransform;
        [SerializeField] private Transform _landingPointTransform;

        public void UnityEvent_OnInteract_Hang(GameObject interactor, string label)
        {
            // Interaction hands over a child collider or similar, so the weight component is
            // searched for from the object's parent root downward.
            Transform interactorTransform = interactor.transform.FindObjectParent();

            if (!interactorTransform)
            {
                Debug.LogWarning($"[{nameof(RainbowForestPuzzlePropFSMBridge)}] 잘못된 interactor입니다. ", interactor);
                return;
            }

            // For the player this finds the WeightPlayer component under the player character.
            var weightObject = interactorTransform.GetComponentInChildren<WeightObjectBase>();

            InvokeHangingEvent(weightObject.gameObject);
        }

        /// <summary>
        /// The snapped grabbable is the weight object itself, so no parent lookup is needed.
        /// </summary>
        public void UnityEvent_OnSnapped(ObjectGrabber grabber, GrabbableObject target)
        {
            InvokeHangingEvent(target.gameObject);
        }

        public void UnityEvent_OnInteract_Release(GameObject interactor, string label)
        {
            Transform interactorTransform = interactor.transform.FindObjectParent();

            if (!interactorTransform)
            {
                Debug.LogWarning($"[{nameof(RainbowForestPuzzlePropFSMBridge)}] 잘못된 interactor입니다. ", interactor);
                return;
            }

            var weightObject = interactorTransform.GetComponentInChildren<WeightObjectBase>();

            InvokeReleaseEvent(weightObject.gameObject);
        }

        public void UnityEvent_OnRise(ObjectGrabber grabber, GrabbableObject target)
        {
            InvokeReleaseEvent(target.gameObject);
        }

        /// <summary>
        /// Called from the puzzle FSM once the prop has finished moving down, so the weight can
        /// re-enable its interactions.
        /// </summary>
        public void FSM_InvokeMoveDownFinished(WeightObjectBase target)
        {
            // ExecuteEvents reaches IWeightObjectEvent handlers on the target game object itself;
            // the event data is null and is not read by the handler lambdas.
            ExecuteEvents.Execute<IWeightObjectEvent>(target.gameObject, null,
                (handler, data) =>
                {
                    handler.OnPuzzleMoveDownFinished(transform);
                });
        }

        public void FSM_InvokeOnSuccess(WeightObjectBase target)
        {
            ExecuteEvents.Execute<IWeightObjectEvent>(target.gameObject, null,
                (handler, data) =>
                {
                    handler.OnSuccess(transform);
                });
        }

        /// <summary>
        /// The prop's transform is passed so the handler can find and disable the prop's named
        /// interaction children.
        /// </summary>
        private void InvokeHangingEvent(GameObject target)
        {
            ExecuteEvents.Execute<IWeightObjectEvent>(target, null,
                (handler, data) =>
                {
                    handler.OnHang(transform, _hangingPointTransform);
                });
        }

        /// <summary>
        /// Only the landing point's position is sent, and WeightPlayer uses only its y value.
        /// </summary>
        private void InvokeReleaseEvent(GameObject target)
        {
            ExecuteEvents.Execute<IWeightObjectEvent>(target, null, (handler, data) =>
            {
                handler.OnRelease(transform, _landingPointTransform.position);
            });
        }
    }

    /// <summary>
    /// 오브젝트의 상태를 바꾸고 이전 상태를 반환합니다.
    /// </summary>
    [Category("✫ TalviNex/Puzzle/RainbowForest")]
    [Description("게임 오브젝트의 상태를 바꾸고 이전 상태를 반환합니다.")]
    public class SetActiveAdvance : ActionTask<Transform>
    {
        /// <summary>
        /// When true, the current active state is inverted and Value is ignored and hidden in the
        /// inspector by ShowIf.
        /// </summary>
        public bool UseToggle;

        [ShowIf("UseToggle", 0)]
        public BBParameter<bool> Value;

        [BlackboardOnly]
        public BBParameter<bool> SaveAs;

        /// <summary>
        /// Editor label for the node, for example "SaveAs = agent.SetActive(true)".
        /// </summary>
        protected override string info
        {
            get
            {
                if (UseToggle)
                {
                    return $"{SaveAs} = {agentInfo}.SetActiveToggle";
                }

                return $"{SaveAs} = {agentInfo}.SetActive({Value})";
            }
        }

        protected override void OnExecute()
        {
            // The old state is stored before any change, so the blackboard holds what the object
            // was before this action.
            SaveAs.value = agent.gameObject.activeSelf;

            if (UseToggle)
            {
                agent.gameObject.SetActive(!agent.gameObject.activeSelf);
            }
            else
            {
                agent.gameObject.SetActive(Value.value);
            }

            // The action completes within the same execute call.
            EndAction();
        }
    }
}

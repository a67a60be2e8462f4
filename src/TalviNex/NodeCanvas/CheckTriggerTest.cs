/*
 * Condition on a Rigidbody2D that watches trigger events through the NodeCanvas event router. It
 * succeeds once after a matching enter, stay or exit event, depending on Type. Handlers are
 * attached in OnInit and detached when the router reports its destruction.
 */
using NodeCanvas.Framework;
using ParadoxNotion;
using ParadoxNotion.Design;
using UnityEngine;

namespace TalviNex.NodeCanvas
{
    [Category("✫ TalviNex")]
    [Description("Rigidbody2D의 트리거 충돌을 검사합니다.")]
    public class CheckTriggerTest : ConditionTask<Rigidbody2D>
    {
        [TagField]
        public string TargetTag = "Untagged";
        public TriggerTypes Type;
        /// <summary>
        /// When true, colliders whose GameObject lacks TargetTag are ignored.
        /// </summary>
        public bool SpecifiedTagOnly;
        [BlackboardOnly]
        public BBParameter<GameObject> SaveAs;

        /// <summary>
        /// Latched by the trigger handlers and cleared by OnCheck, so each set of events yields one
        /// success.
        /// </summary>
        private bool _isTriggered = false;

        protected override string OnInit()
        {
            router.onTriggerEnter2D += OnTriggerEnter2D;
            router.onTriggerStay2D += OnTriggerStay2D;
            router.onTriggerExit2D += OnTriggerExit2D;
            router.onDestroy += OnDestroy;
            return null;
        }

        protected override void OnEnable()
        {
            // Events that arrived while the task was disabled are discarded, because the handlers
            // stay attached throughout.
            _isTriggered = false;
        }

        protected override bool OnCheck()
        {
            var ret = _isTriggered;
            // Consuming the flag means a single trigger event passes only the next check, not
            // every check after it.
            _isTriggered = false;
            return ret;
        }

        void OnTriggerEnter2D(EventData<Collider2D> msg)
        {
            // The tag filter runs before the type filter. The collider's GameObject is saved only
            // when both pass.
            if (SpecifiedTagOnly && !msg.value.gameObject.CompareTag(TargetTag))
                return;
            if (Type != TriggerTypes.OnEnter)
                return;
            SaveAs.value = msg.value.gameObject;
            _isTriggered = true;
        }
        
        void OnTriggerStay2D(EventData<Collider2D> msg)
        {
            if (SpecifiedTagOnly && !msg.value.gameObject.CompareTag(TargetTag))
                return;
            if (Type != TriggerTypes.OnStay)
                return;
            SaveAs.value = msg.value.gameObject;
            _isTriggered = true;
        }

        void OnTriggerExit2D(EventData<Collider2D> msg)
        {
                if (SpecifiedTagOnly && !msg.value.gameObject.CompareTag(TargetTag))
                    return;
                if (Type != TriggerTypes.OnExit)
                    return;
                SaveAs.value = msg.value.gameObject;
                _isTriggered = true;
        }

        /// <summary>
        /// Detaches all four handlers so the destroyed router no longer calls into this task.
        /// </summary>
        void OnDestroy(EventData msg)
        {
            router.onTriggerEnter2D -= OnTriggerEnter2D;
            router.onTriggerStay2D -= OnTriggerStay2D;
            router.onTriggerExit2D -= OnTriggerExit2D;
            router.onDestroy -= OnDestroy;
        }
    }
}

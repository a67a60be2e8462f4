/*
 * Publishes a static context built from four blackboard variables (a key, a current value, a
 * maximum value and a recovery efficiency), so a repair UI driven by a dialogue sequencer can find
 * its target. The task ends at once and then waits for the next dialogue end event. That event
 * clears the context only if no other task has replaced it in the meantime.
 */
using NodeCanvas.Framework;
using NodeCanvas.Framework.Internal;

using ParadoxNotion.Design;

using UnityEngine;

namespace TalviNex
{
    [Category("☆ TalviNex/임의 수리")]
    [Description("블랙보드 변수를 사용해 수리 UI를 다이얼로그 시퀀서에서 대상을 특정할 수 있도록 하는 액션 테스크입니다.")]
    public class SetupManagementWithBBVariablesSequencerTask : ActionTask
    {
        public BBParameter<string> KeyVariable;
        public BBParameter<float> CurrentValueVariable;
        public BBParameter<float> MaxValueVariable;
        public BBParameter<float> RecoverEfficiencyVariable;

        private ManageableBBVariablesContext _context;

        protected override string info
        {
            get
            {
                if (!string.IsNullOrWhiteSpace(KeyVariable.value))
                {
                    return $"현재 수리 UI에서 {KeyVariable.value}의 내구도를 {CurrentValueVariable.value}/{MaxValueVariable.value}로 설정합니다.";
                }
                else
                {
                    return $"{KeyVariable.name}이 비어있습니다.";
                }
            }
        }
        protected override void OnExecute()
        {
            // The context holds the bound Variable objects, not copies of their values; a
            // parameter that is not bound to a variable of the matching type gives null.
            _context =
                new ManageableBBVariablesContext(
                    KeyVariable.varRef as Variable<string>,
                    CurrentValueVariable.varRef as Variable<float>,
                    MaxValueVariable.varRef as Variable<float>,
                    RecoverEfficiencyVariable.varRef as Variable<float>);


            ManageableBBVariablesContext.Context = _context;
            Debug.Log($"[대화] {nameof(ManageableBBVariablesContext)}.{nameof(ManageableBBVariablesContext.Context)}를 {agent.name}의 {_context.Key}로 설정하였습니다.");

            EndAction();

            PixelCrushers.DialogueSystem.DialogueManager.Instance.conversationEnded += OnConversationEnded;
        }

        private void OnConversationEnded(Transform obj)
        {
            PixelCrushers.DialogueSystem.DialogueManager.Instance.conversationEnded -= OnConversationEnded;
            // The handler runs only once, and a context set later by another task is left alone.
            if (ManageableBBVariablesContext.Context != _context)
            {
                return;
            }

            ManageableBBVariablesContext.Context = null;
            _context = null;
            Debug.Log($"[대화] {nameof(ManageableBBVariablesContext)}의 {nameof(ManageableBBVariablesContext.Context)}를 비웁니다.");
        }
    }
}

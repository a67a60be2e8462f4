/*
 * Sets every non-null GameObject in a blackboard list active or inactive according to one bool,
 * doing the work in a coroutine. OnExecute stops any coroutine still held in the field before
 * starting a new one, and OnStop halts it and clears the field, so at most one activation pass is
 * ever tracked.
 */
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace TalviNex.NodeCanvas
{
    [Category("✫ TalviNex/Utility")]
    [Description("1개 이상의 게임 오브젝트의 활성화 상태를 조절하는 액션 태스크입니다")]
    public class ControlActiveState : ActionTask
    {
        public BBParameter<List<GameObject>> TargetObjects;
        public BBParameter<bool> IsActive;
        private Coroutine _activateCoroutine;

        protected override string info
        {
            get
            {
                var ret = "TargetObjects에 입력받은 게임 오브젝트들";
                // Outside play mode, or with IsActive unset, the label uses the generic wording
                // instead of reading the bool.
                if (Application.isPlaying == false || IsActive.isNoneOrNull)
                {
                    ret += "의 활성화 상태를 조절합니다.";
                }
                else
                {
                    ret += IsActive.value ? "을 활성화 합니다." : "을 비활성화 합니다.";
                }
                return ret;
            }
        }

        protected override void OnExecute()
        {
            if (_activateCoroutine != null)
            {
                StopCoroutine(_activateCoroutine);
            }
            
            _activateCoroutine = StartCoroutine(ActivateTargets());
        }

        IEnumerator ActivateTargets()
        {
            // A missing or null list ends the action as Failure before any object is touched.
            if (TargetObjects.isNoneOrNull)
            {
                EndAction(false);
                yield break;
            }
            
            foreach (var obj in TargetObjects.value)
            {
                // Unity's bool conversion skips null and destroyed entries, so one dead reference
                // does not stop the rest of the list.
                if (obj)
                {
                    obj.SetActive(IsActive.value);
                }
            }
            // The list is processed in a single pass with no yield inside the loop.
            EndAction();
            yield break;
        }
        protected override void OnStop()
        {
            if (_activateCoroutine != null)
            {
                StopCoroutine(_activateCoroutine);
                _activateCoroutine = null;
            }
        }
    }
}

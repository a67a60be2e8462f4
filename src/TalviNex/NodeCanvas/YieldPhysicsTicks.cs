/*
 * Waits a given number of WaitForFixedUpdate yields in a coroutine run on the task's router, then
 * ends with success. Zero or negative counts end at once, and stopping the task stops the
 * coroutine.
 */
using System.Collections;
using JetBrains.Annotations;
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using UnityEngine;

namespace TalviNex.NodeCanvas
{
    [UsedImplicitly, Category("✫ TalviNex/Physics")]
    [Description("설정한 물리 틱만큼 대기하며, 재개는 물리틱 처리가 끝난 후에 들어오는 렌더 프레임입니다.")]
    public class YieldPhysicsTicks : ActionTask
    {
        public BBParameter<int> Frames;
        private readonly WaitForFixedUpdate _waitForFixedUpdate = new WaitForFixedUpdate();
        private int                         _frames;
        private Coroutine                   _fixedUpdateCoroutine;
        protected override string info => $"물리 틱 {Frames}프레임 만큼 대기";
        
        protected override void OnExecute()
        {
            // An unset or negative Frames counts as 0, so for example -2 ends immediately below.
            _frames = Mathf.Max(Frames.isNoneOrNull ? 0 : Frames.value, 0);

            if (_frames == 0)
            {
                EndAction(true); // 즉시 종료
                return;
            }

            // A coroutine left over from an earlier run is stopped, so only one coroutine counts
            // down the shared _frames.
            if (_fixedUpdateCoroutine != null)
            {
                router.StopCoroutine(_fixedUpdateCoroutine);
            }

            _fixedUpdateCoroutine = router.StartCoroutine(OnFixedUpdate());
        }

        protected override void OnStop(bool interrupted)
        {
            if (_fixedUpdateCoroutine != null)
            {
                router.StopCoroutine(_fixedUpdateCoroutine);
                _fixedUpdateCoroutine = null;
            }
        }
        

        private IEnumerator OnFixedUpdate()
        {
            // With 3 frames the loop yields three times, after which EndAction runs.
            while (_frames > 0)
            {
                _frames--;
                yield return _waitForFixedUpdate;
            }
            EndAction(true); // 종료 조건에 맞으므로 먼저 종료
            _fixedUpdateCoroutine = null; // 마지막으로 참조를 제거
        }
    }
}

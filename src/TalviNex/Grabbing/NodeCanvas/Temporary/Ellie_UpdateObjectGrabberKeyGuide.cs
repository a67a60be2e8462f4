/*
 * A one-shot NodeCanvas action that shows one of two key-guide objects depending on whether the
 * held object is throwable. It expects KeyGuideRootTransform's first child to hold the put-down
 * guide as child 0 and the throw guide as child 1.
 */
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using UnityEngine;

namespace TalviNex.Grabbing.NodeCanvas.Temporary
{
    [Category("✫ TalviNex/Grabbing/Temporary")]
    [Description("[임시 기능] 엘리의 오브젝트 들기 조작 방식에 대한 키 가이드 표시를 제어하는 기능입니다.")]
    public class Ellie_UpdateObjectGrabberKeyGuide : ActionTask
    {
        public BBParameter<Transform> KeyGuideRootTransform;
        public BBParameter<ObjectGrabber> Grabber;
        /// <summary>
        /// Caches the two guide objects on the first execute for the lifetime of this task
        /// instance, so later hierarchy changes are not seen.
        /// </summary>
        private bool _cached;
        private GameObject _putDownKeyGuideObject;
        private GameObject _throwKeyGuideObject;

        protected override void OnExecute()
        {
            if (!_cached)
            {
                var parent = KeyGuideRootTransform.value.GetChild(0);
                _putDownKeyGuideObject = parent.GetChild(0).gameObject;
                _throwKeyGuideObject = parent.GetChild(1).gameObject;
                _cached = true;
            }

            // With nothing held, it ends without touching either guide, which keep their previous
            // state.
            if (!Grabber.value.IsGrabbing) { EndAction(); return; }
            var grabbingObject = Grabber.value.GrabbingObject;

            // Driven by the same IsThrowable value, so exactly one of the two guides is active
            // afterwards.
            _putDownKeyGuideObject.SetActive(!grabbingObject.IsThrowable);
            _throwKeyGuideObject.SetActive(grabbingObject.IsThrowable);

            EndAction();
        }
    }
}

/*
 * View that animates its direct children in and out with DOTween scale tweens run in a coroutine,
 * instead of toggling them at once. Only one transition runs at a time. The show callback fires as
 * the show starts, while the hide callback waits until the hide animation ends.
 */
using System.Collections;
using System.Linq;
using DG.Tweening;
using UnityEngine;

namespace TalviNex.UI.EntityIndication.Views
{
    public class EntityTransitionIndicatorUIView : EntityIndicatorUIView
    {
        private Coroutine _transitionCoroutine;

        public sealed override void Show()
        {
            _onShow?.Invoke();

            // Stopping the running transition keeps an interrupted hide from firing its hide
            // callback after this show.
            if (_transitionCoroutine != null)
                StopCoroutine(_transitionCoroutine);

            // On an inactive object no coroutine can start, so the show ends after its callback
            // without animating.
            if (!gameObject.activeInHierarchy)
                return;

            _transitionCoroutine = StartCoroutine(OnShowTransitionInternal());
        }

        public sealed override void Hide()
        {
            if (_transitionCoroutine != null)
                StopCoroutine(_transitionCoroutine);

            // When inactive, the hide callback fires at once, so listeners still learn of the hide
            // without an animation.
            if (!gameObject.activeInHierarchy)
            {
                _onHide?.Invoke();
                return;
            }

            _transitionCoroutine = StartCoroutine(OnHideTransitionInternal());
        }

        private IEnumerator OnShowTransitionInternal()
        {
            yield return OnShowTransition();
        }

        private IEnumerator OnHideTransitionInternal()
        {
            yield return OnHideTransition();
            _onHide?.Invoke();
        }

        protected virtual IEnumerator OnShowTransition()
        {
            Debug.Log("[EntityTransitionIndicatorUIView] OnShowTransition - 예시 전환 동작을 표시하는 중");
            var tweens = new System.Collections.Generic.List<Tween>();

            foreach (var child in transform.Cast<Transform>())
            {
                child.gameObject.SetActive(true);
                child.localScale = Vector3.zero;
                child.DOKill();
                // Each child waits 0.1 seconds more than the one before; with three children the
                // last starts at 0.2 s and ends near 0.6 s.
                var tween = child.DOScale(Vector3.one, 0.4f)
                    .SetEase(Ease.OutQuart)
                    .SetDelay(tweens.Count * 0.1f);
                tweens.Add(tween);
            }

            yield return new WaitUntil(() => tweens.All(tween => !tween.IsActive()));
        }

        protected virtual IEnumerator OnHideTransition()
        {
            Debug.Log("[EntityTransitionIndicatorUIView] OnHideTransition - 예시 전환 동작을 표시하는 중");
            var tweens = new System.Collections.Generic.List<Tween>();

            foreach (var child in transform.Cast<Transform>())
            {
                child.DOKill();
                var tween = child.DOScale(Vector3.zero, 0.4f)
                    .SetEase(Ease.OutQuart)
                    .SetDelay(tweens.Count * 0.1f)
                    .OnComplete(() => child.gameObject.SetActive(false));
                tweens.Add(tween);
            }

            yield return new WaitUntil(() => tweens.All(tween => !tween.IsActive()));
        }
    }
}

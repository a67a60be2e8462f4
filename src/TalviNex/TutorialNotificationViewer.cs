/*
 * Slides a tutorial message in with DOTween, holds it for a set time, then slides it back out.
 * Progress is polled each tick: it waits while the show tween is active and counts hold time
 * except during screen transitions. Once the hold ends it starts the hide tween, and it returns
 * true after that tween is no longer active.
 */
using DG.Tweening;
using UnityEngine;
using TMPro;

namespace TalviNex
{
    public class TutorialNotificationViewer : MonoBehaviour
    {
        [SerializeField] private TextMeshProUGUI _tutorialDescriptionView;
        [SerializeField] private RectTransform _containerTransform;
        
        private float _maintainTime;
        private float _slideTime;
        private float _elapsedTime;
        private bool _isSlideEnd;
        private Tween _showTween;
        private Tween _hideTween;
        
        public virtual void Initialize(INotificationArgument data, float slideTime, float maintainTime)
        {
            // Unboxing cast: data must be a boxed TutorialMessageFormat, or this throws
            // InvalidCastException.
            TutorialMessageFormat message = (TutorialMessageFormat)data;
            _tutorialDescriptionView.text = message.TutorialDescription;
            _slideTime = slideTime;
            _maintainTime = maintainTime;
            _showTween = null;
            _hideTween = null;

            ShowNotification();
        }

        private void ShowNotification()
        {
            _showTween = StartDOMove(true);
        }

        public void HideNotification()
        {
            _hideTween = StartDOMove(false);
        }

        private Tween StartDOMove(bool moveToRight)
        {
            // Showing moves right and hiding moves left by twice the container width from the
            // current position; with a width of 300 that is +600 and then -600, ending where it
            // started.
            float width = moveToRight ? _containerTransform.rect.width : -_containerTransform.rect.width;
            Vector3 movePosition = transform.position + new Vector3(width * 2, 0f, 0f);
            return transform.DOMove(movePosition,_slideTime);
        }
        

        public bool Progress(float dt)
        {
            if (_showTween.active)
            {
                return false;
            }
            
            if (!ScreenTransition.IsTransitioning)
            {
                _elapsedTime += dt;
            }

            if (_elapsedTime >= _maintainTime)
            {
                if (_hideTween == null)
                {
                    HideNotification();
                }
                else
                {
                    // Reached only after HideNotification has set _hideTween, so this is true once
                    // that tween is no longer active.
                    if (!_hideTween?.active ?? false)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        public void Reset()
        {
            _elapsedTime = 0f;
            Progress(0f);
        }
    }
}

/*
 * Shows a save indicator that pauses the game while open and keeps the icon visible for at least
 * its current animation state's length. Update counts unscaled open time; Close compares it to
 * that length to hide now or later. Resume happens only once the fade-out completes.
 */
using DG.Tweening;
using System.Collections;
using TMPro;
using UnityEngine;

namespace TalviNex
{
    public class SaveProgressUI : MonoBehaviour
    {
        [SerializeField] private CanvasGroup _canvasGroup;
        [SerializeField] private Animator _iconAnimator;
        [SerializeField] private TextMeshProUGUI _text;

        private bool _isOpened;
        private float _deltaTimeSinceOpen;

        public bool IsOpened => _isOpened;

        public void Start()
        {
            _iconAnimator.enabled = false;
            // Text stays hidden until the fade-in finishes.
            _canvasGroup.alpha = _text.alpha = 0;
        }

        private void Update()
        {
            if (IsOpened)
            {
                // Unscaled time keeps counting while the game is paused.
                _deltaTimeSinceOpen += UnityEngine.Time.unscaledDeltaTime;
            }
        }

        public void Open()
        {
            if (IsOpened)
            {
                return;
            }

            _isOpened = true;

            PauseController.Pause(PauseType.SaveProgress, new PauseResumeExecuteInfo(nameof(SaveProgressUI)));

            Show();
        }

        public void Close()
        {
            if (IsOpened == false)
            {
                return;
            }

            _isOpened = false;

            // Example: state length 2 s, closed after 0.5 s, so the hide is delayed 1.5 s.
            if (_deltaTimeSinceOpen < _iconAnimator.GetCurrentAnimatorStateInfo(0).length)
            {
                StartCoroutine(HideAfterAnimationPlayed());
            }
            else
            {
                Hide();
            }

            // Resetting here is fine because StartCoroutine already computed the wait before its
            // first yield.
            _deltaTimeSinceOpen = 0;
        }

        public IEnumerator HideAfterAnimationPlayed()
        {
            yield return new WaitForSecondsRealtime(_iconAnimator.GetCurrentAnimatorStateInfo(0).length 
                - _deltaTimeSinceOpen);

            Hide();
        }

        public void Show()
        {
            _iconAnimator.enabled = true;
            _iconAnimator.Play("Idle", -1, 0);
            // SetUpdate(true) lets the tween ignore timeScale, so it runs during the pause.
            _canvasGroup.DOFade(1, 0.5f).SetUpdate(true).OnComplete(() => { _text.alpha = 1; });
        }

        public void Hide()
        {
            _canvasGroup.DOFade(0, 0.5f).SetUpdate(true).OnComplete(() => 
            {
                PauseController.Resume(PauseType.SaveProgress, new PauseResumeExecuteInfo(nameof(SaveProgressUI)));
                _iconAnimator.enabled = false;
                _text.alpha = 0;
            });
        }
    }
}

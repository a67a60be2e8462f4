/*
 * Mirrors drawing progress in a UI fill image, taking its events from either a QuillController or
 * a single Drawable. The indicator is shown on start, its fill follows the target's Progress each
 * frame, and it is hidden on cancel or completion.
 */
using UnityEngine;
using UnityEngine.UI;
using NaughtyAttributes;
namespace TalviNex
{
    public class DrawableProgressIndicator : MonoBehaviour
    {
        [BoxGroup("둘 중 하나 선택")]
        [SerializeField] private QuillController _quillController;
        [BoxGroup("둘 중 하나 선택")]
        [SerializeField] private Drawable _drawable;
        
        [Space]
        [SerializeField] private GameObject _indicator;
        [SerializeField] private Image _progressImage;

        private void OnEnable()
        {
            // The two inspector fields are alternatives; when both are set, the QuillController
            // wins and the Drawable is ignored. OnDisable repeats the same choice so that it
            // removes the handlers added here.
            if(_quillController)
            {
                _quillController.DrawingStartEvent += DrawingStart;
                _quillController.DrawingEvent += Drawing;
                _quillController.DrawingCancelEvent += DrawingEnd;
                _quillController.DrawingCompleteEvent += DrawingEnd;
            }
            else if(_drawable)
            {
                _drawable.DrawingStartEvent += DrawingStart;
                _drawable.DrawingEvent += Drawing;
                _drawable.DrawingCancelEvent += DrawingEnd;
                _drawable.DrawingCompleteEvent += DrawingEnd;
            }
        }

        private void OnDisable()
        {
            if(_quillController)
            {
                _quillController.DrawingStartEvent -= DrawingStart;
                _quillController.DrawingEvent -= Drawing;
                _quillController.DrawingCancelEvent -= DrawingEnd;
                _quillController.DrawingCompleteEvent -= DrawingEnd;
            }
            else if(_drawable)
            {
                _drawable.DrawingStartEvent -= DrawingStart;
                _drawable.DrawingEvent -= Drawing;
                _drawable.DrawingCancelEvent -= DrawingEnd;
                _drawable.DrawingCompleteEvent -= DrawingEnd;
            }
        }

        private void DrawingStart(IDrawable target)
        {
            _indicator.SetActive(true);
            // Progress may already be above zero here, because the Drawable keeps it between
            // attempts and drains it only gradually, so the fill starts from that value.
            _progressImage.fillAmount = target.Progress;
        }

        private void Drawing(IDrawable target)
        {
            _progressImage.fillAmount = target.Progress;
        }

        private void DrawingEnd(string targetID)
        {
            _indicator.SetActive(false);
        }
    }
}

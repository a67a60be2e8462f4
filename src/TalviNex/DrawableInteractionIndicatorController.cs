/*
 * Shows or hides a Drawable's interaction prompt through two UnityEvents: on when targeted, off
 * when untargeted or when drawing starts, and back on after a cancelled drawing only if the target
 * was not lost meanwhile. Listeners are added in Awake and removed in OnDestroy, and there is no
 * fallback lookup, so _drawable must be assigned in the inspector.
 */
using TalviNex.Interaction;
using UnityEngine;

namespace TalviNex
{
    using UnityEngine.Events;
    
    public class DrawableInteractionIndicatorController : MonoBehaviour
    {
        [SerializeField] private Drawable _drawable;
        
        [SerializeField] private UnityEvent _turnOn = new();
        [SerializeField] private UnityEvent _turnOff = new();

        private bool _flag;
        
        private void Awake()
        {
            _drawable.TargetEvent.AddListener(OnTarget);
            _drawable.UntargetEvent.AddListener(OnUnTarget);
            
            _drawable.DrawingStartEvent += OnDrawingStart;
            _drawable.DrawingCancelFinishEvent += OnDrawingCancel;
        }
        private void OnDestroy()
        {
            _drawable.TargetEvent.RemoveListener(OnTarget);
            _drawable.UntargetEvent.RemoveListener(OnUnTarget);
            
            _drawable.DrawingStartEvent -= OnDrawingStart;
            _drawable.DrawingCancelFinishEvent -= OnDrawingCancel;
        }

        private void OnTarget(GameObject target)
        {
            _flag = false;
            _turnOn.Invoke();
        }

        private void OnUnTarget()
        {
            // Toggled rather than set: after a target, losing it makes the flag true, so the next
            // cancel-finish leaves the prompt off and clears the flag.
            _flag = !_flag;
            _turnOff.Invoke();
        }

        private void OnDrawingStart(IDrawable target)
        {
            _turnOff.Invoke();
        }

        private void OnDrawingCancel(string targetId)
        {
            if (!_flag)
            {
                _turnOn.Invoke();
            }
            else
            {
                _flag = false;
            }
        }
    }
}

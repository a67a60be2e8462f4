/*
 * Debug panel that shows the pause and resume call-stack log text kept by PauseController. While
 * cheats are enabled, F10 toggles the panel. Showing it switches input to the UI action map and
 * activates a passive input view, whose vertical axis comes back through GetMoveKeyInput to scroll
 * the text. Hide restores the previous action map, so Show and Hide must stay paired; the
 * _isShowing guard enforces this.
 */
using System.Diagnostics;
using NaughtyAttributes;
using TalviNex.Cheat;
using TalviNex.UI.Core.UVMP.Components;
using TalviNex.UI.Core.UVMP.Components.Context;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Scripting.APIUpdating;
using Debug = UnityEngine.Debug;

namespace TalviNex
{
    public class PauseResumeCallStackUI : MonoBehaviour
    {
        [SerializeField] TextMeshProUGUI _debugText;
        [SerializeField] CanvasGroup _canvasGroup;
        [SerializeField] ScrollRect _scrollRect;        
        [SerializeField] float _scrollSpeed;
        [SerializeField] PassiveInputContextUIView _passiveInputContextUIView;
        
        bool _isShowing;
        float _inputDirection;

        public void Show()
        {
            // Repeated calls return early, so each real Show is matched by exactly one action-map
            // switch back in Hide.
            if (_isShowing)
            {
                return;
            }
            
            _isShowing = true;
            _canvasGroup.alpha = 1f;
            GameInputManager.SwitchCurrentActionMapWithBinding("UI");
            _passiveInputContextUIView.Activate();
        }

        public void Hide()
        {
            if (_isShowing == false)
            {
                return;
            }
            
            _isShowing = false;
            _canvasGroup.alpha = 0f;
            GameInputManager.SwitchCurrentActionMapToPreviousActionMap();
            _passiveInputContextUIView.Deactivate();
            // The text is cleared on hide and rewritten every frame while the panel is shown.
            _debugText.text = string.Empty;
        }

        public void GetMoveKeyInput(PassiveInputProcessor processor)
        {
            _inputDirection = processor.RawDoubleAxis.y;
        }

        private void Update()
        {
            if (CheatController.Enable && UnityEngine.Input.GetKeyDown(KeyCode.F10))
            {
                if (_isShowing)
                {
                    Hide();
                }
                else
                {
                    Show();
                }
            }

            if (_isShowing == false)
            {
                return;
            }
            
            // The text is refreshed every frame while visible, so new pause or resume entries
            // appear as they happen.
            if (PauseController.PauseResumeCallStackLogs != string.Empty)
            {
                _debugText.text = PauseController.PauseResumeCallStackLogs;
            }
            else
            {
                _debugText.text = "No Pause/Resume Stacked";
            }
            
            // The scroll position is clamped to 0..1. For example, input 1, speed 0.5 and a 0.02 s
            // frame raise it by 0.01, and a value of 0.995 then stops at 1.
            _scrollRect.verticalNormalizedPosition = Mathf.Clamp(
                _scrollRect.verticalNormalizedPosition + _inputDirection * _scrollSpeed * UnityEngine.Time.deltaTime
                , 0f, 1f);
        }
    }    
}

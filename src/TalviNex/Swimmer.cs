/*
 * Decides whether the object is swimming from two inputs: a count of overlapping swimming areas
 * and a forced-ground flag. The area checkers set these through the two handler interfaces, and
 * SetGroundState sets the flag directly. Dash input is one-shot: StartGetInputKey opens a window,
 * and a sprint press that starts inside it queues a dash. Reading DoDash uses up the queued dash
 * and closes the window.
 */
using System;
using TalviNex.Core.CustomMessageHandler;
using UnityEngine;
using UnityEngine.EventSystems;

namespace TalviNex
{
    public class Swimmer : MonoBehaviour, ISwimmingAreaEventHandler, ISwimmingAreaGroundEventHandler
    {
        private bool _isForceGrounded = false;
        private int _swimmingAreaCount = 0;
        
        [Obsolete("TODO : 잠수 제한 관련 논의 필요")]
        [SerializeField] private GameObject _diveKeyGuide;
        
        private bool _allowDive = true;
        
        /// <summary>
        /// Both conditions must hold; for example, two overlapping areas with the ground flag set
        /// gives false.
        /// </summary>
        public bool IsSwimming { get { return !_isForceGrounded && _swimmingAreaCount > 0; } }

        private bool _canInputKey = false;

        /// <summary>
        /// Reading is consuming: a true result resets the flag, so only one read after each
        /// StartGetInputKey returns true.
        /// </summary>
        public bool CanInputKey
        {
            get
            {
                if (_canInputKey)
                {
                    _canInputKey = false;
                    return true;
                }

                return false;
            }
        }

        private bool _doDash = false;

        public bool DoDash
        {
            set
            {
                _doDash = value;
            }
            // Any read closes the input window, whether or not a dash was queued.
            get
            {
                if (_doDash)
                {
                    _doDash = false;
                    _canInputKey = false;
                    return true;
                }
                _canInputKey = false;

                return false;
            }
        }

        public bool AllowDive
        {
            get{ return _allowDive;}
            set
            {
                _allowDive = value;
                // The setter assumes _diveKeyGuide has been assigned.
                _diveKeyGuide.SetActive(value);
            }
        }
        
        private readonly InputActionBinder _inputBinder = new InputActionBinder();

        #region MonoBehaviours

        private void OnEnable()
        {
            _inputBinder.Bind(("Playing/Enable Sprint", DoDashAfterLastActionEnd));
        }

        private void OnDisable()
        {
            _inputBinder.Unbind();
            // Reset so that re-enabling starts with no counted areas and no forced ground.
            _swimmingAreaCount = 0;
            _isForceGrounded = false;
        }

        private void DoDashAfterLastActionEnd(UnityEngine.InputSystem.InputAction.CallbackContext obj)
        {
            // Only the started phase counts, and CanInputKey uses up the window, so one press
            // queues at most one dash.
            if(obj.started && CanInputKey)
            {
                DoDash = true;
            }
        }

        #endregion

        #region Custom Message
        
        void ISwimmingAreaGroundEventHandler.OnCheck(bool enter)
        {
            // This is a plain flag, shared with SetGroundState, so the most recent enter, exit or
            // call sets it.
            _isForceGrounded = enter;
        }

        void ISwimmingAreaEventHandler.OnCheck(bool enter)
        {
            // Areas nest by counting, and clamping at zero absorbs an unmatched exit; for example,
            // one extra exit from zero leaves 0, not -1.
            _swimmingAreaCount += enter ? 1 : -1;
            _swimmingAreaCount = Mathf.Clamp(_swimmingAreaCount, 0, int.MaxValue);
        }

        #endregion

        #region Public

        public void StartGetInputKey()
        {
            _canInputKey = true;
        }
        
        public void SetGroundState(bool enter)
        {
            _isForceGrounded = enter;
        }
        
        #endregion
    }
}

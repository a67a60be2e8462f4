/*
 * Tracks one entity on a SignalButton and turns its state changes into press and release callbacks
 * supplied by the button. The constructor looks up a status effect handler, grabber and vehicle
 * driver, taking them from the object parent when FindObjectParent returns one and otherwise from
 * the target itself. It subscribes to whichever it finds, and Dispose unsubscribes and drops all
 * references. A status effect being applied, a grab or a completed dismount requests a press. An
 * effect release or a completed mount requests a release, and a grab release does so one frame
 * later.
 */
using System;
using UnityEngine;

using TalviNex.Grabbing;
using TalviNex.Utility;

namespace TalviNex.Puzzles.StarSeaCave
{
    internal class SteppingEntityInfo : IDisposable
    {
        public StatusEffectHandler StatusEffectHandler;
        public ObjectGrabber Grabber;
        public VehicleDriver Driver;

        private Action _startPressTransitionCallback;
        private Action _startReleaseTransitionCallback;

        private SignalButton _signalButton;
        
        private bool _disposed;

        public SteppingEntityInfo(GameObject target, SignalButton signalButton, 
            Action startPressTransitionCallback, Action startReleaseTransitionCallback)
        {
            var parent = target.transform.FindObjectParent();
            _signalButton = signalButton;
            _startPressTransitionCallback = startPressTransitionCallback;
            _startReleaseTransitionCallback = startReleaseTransitionCallback;

            if (parent)
            {
                StatusEffectHandler = parent.GetComponentInChildren<StatusEffectHandler>();
                Grabber = parent.GetComponentInChildren<ObjectGrabber>();
                Driver = parent.GetComponentInChildren<VehicleDriver>();
            }
            else
            {
                StatusEffectHandler = target.GetStatusEffectHandler();
                Grabber = target.gameObject.GetComponentInChildren<ObjectGrabber>();
                Driver = target.gameObject.GetComponentInChildren<VehicleDriver>();
            }

            RegisterEvents();
        }

        public void Dispose()
        {
            // Repeated calls return here, so events are unsubscribed and references dropped only
            // once.
            if (_disposed)
                return;

            UnregisterEvents();

            StatusEffectHandler = null;
            Grabber = null;
            Driver = null;

            _startPressTransitionCallback = null;
            _startReleaseTransitionCallback = null;

            _signalButton = null;

            _disposed = true;
        }

        private void RegisterEvents()
        {
            // Each source is optional and only non-null components are subscribed;
            // UnregisterEvents applies the same checks.
            if (StatusEffectHandler)
            {
                StatusEffectHandler.OnApply += StatusEffectHandler_OnApply;
                StatusEffectHandler.OnRelease += StatusEffectHandler_OnRelease;
            }
            
            if (Grabber)
            {
                Grabber.Event_OnGrab.AddListener(Grabber_OnGrab);
                Grabber.Event_OnRelease.AddListener(Grabber_OnRelease);
            }

            if (Driver)
            {
                Driver.OnDismountCompleted += Driver_OnDismountCompleted;
                Driver.OnMountCompleted += Driver_OnMountCompleted;
            }
        }

        private void UnregisterEvents()
        {
            if (StatusEffectHandler)
            {
                StatusEffectHandler.OnApply -= StatusEffectHandler_OnApply;
                StatusEffectHandler.OnRelease -= StatusEffectHandler_OnRelease;
            }
            
            if (Grabber)
            {
                Grabber.Event_OnGrab.RemoveListener(Grabber_OnGrab);
                Grabber.Event_OnRelease.RemoveListener(Grabber_OnRelease);
            }
            
            if (Driver)
            {
                Driver.OnDismountCompleted -= Driver_OnDismountCompleted;
                Driver.OnMountCompleted -= Driver_OnMountCompleted;
            }
        }
        
        private void StatusEffectHandler_OnApply(StatusEffect statusEffect)
        {
            _startPressTransitionCallback?.Invoke();
        }

        private void StatusEffectHandler_OnRelease(StatusEffect statusEffect)
        {
            _startReleaseTransitionCallback?.Invoke();
        }

        private void Grabber_OnGrab(GrabbableObject grabbableObject)
        {
            _startPressTransitionCallback?.Invoke();
        }
        
        private void Grabber_OnRelease(GrabbableObject grabbableObject)
        {
            // Defers the release callback by one frame through a coroutine hosted on the button,
            // since this class is not a MonoBehaviour and cannot start coroutines itself.
            _signalButton.StartCoroutine(EndOfFrame());
        }

        private void Driver_OnDismountCompleted()
        {
            _startPressTransitionCallback?.Invoke();
        }

        private void Driver_OnMountCompleted()
        {
            _startReleaseTransitionCallback?.Invoke();
        }

        private System.Collections.IEnumerator EndOfFrame()
        {
            // Resumes on the next frame. The null-conditional call skips the callback if Dispose
            // ran in between.
            yield return null;
            _startReleaseTransitionCallback?.Invoke();
        }
    }
}

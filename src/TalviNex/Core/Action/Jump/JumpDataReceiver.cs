/*
 * Stores incoming jump parameters on the jumper and raises OnStartJump for listeners that read
 * these properties to perform the motion. Those listeners then call InvokeReadyCallback and
 * InvokeFinishCallback, which forward to the callbacks from the most recent Jump call.
 */
using System;
using DG.Tweening;
using UnityEngine;

namespace TalviNex.Core.Action.Jump
{
    public class JumpDataReceiver : MonoBehaviour, IJumpMessageHandler
    {
        public event System.Action OnStartJump;
        
        public float JumpPower { get; private set; }
        public float Duration { get; private set; }
        public Ease EasingCurve { get; private set; }
        public Vector2 LookDirection { get; private set; }
        public Vector3 Destination { get; private set; }
        
        private System.Action _readyCallback;
        private System.Action _finishCallback;
        
        public void Jump(JumpData data, System.Action readyCallback, System.Action finishCallback)
        {
            // A null destination falls back to the current position, so the jumper lands in place.
            Destination = data.Destination ?? transform.position;
            LookDirection = data.LookDirection;
            JumpPower = data.JumpPower;
            Duration = data.Duration;
            EasingCurve = data.EasingCurve;

            // Each call replaces the previous callbacks, so only the latest jump's pad is
            // notified.
            _readyCallback = readyCallback;
            _finishCallback = finishCallback;
            
            OnStartJump?.Invoke();
        }

        public void InvokeReadyCallback()
        {
            _readyCallback?.Invoke();
        }

        public void InvokeFinishCallback()
        {
            _finishCallback?.Invoke();
        }
    }
}

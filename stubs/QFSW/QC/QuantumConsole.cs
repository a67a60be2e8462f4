// Stand-in for QFSW.QC.QuantumConsole (Quantum Console): the console component; opening and closing raise its events, and typed lines run [Command] members.
using System;
using UnityEngine;

namespace QFSW.QC
{
    public class QuantumConsole : MonoBehaviour
    {
        public static QuantumConsole Instance { get; private set; }

        public bool IsActive { get; private set; }

        public event Action OnPreActivate, OnActivate, OnPreDeactivate, OnDeactivate;
        public event Action<string> OnInvoke;

        void Awake()
        {
            if (Instance == null) Instance = this;
        }

        void OnDestroy()
        {
            if (Instance == this) Instance = null;
        }

        /// <summary>
        /// shouldFocus is ignored and no console window opens; only the flag and the events change.
        /// Quantum Console shows its UI and focuses the input.
        /// </summary>
        public void Activate(bool shouldFocus = true)
        {
            if (IsActive) return;
            OnPreActivate?.Invoke();
            IsActive = true;
            OnActivate?.Invoke();
        }

        public void Deactivate()
        {
            if (!IsActive) return;
            OnPreDeactivate?.Invoke();
            IsActive = false;
            OnDeactivate?.Invoke();
        }

        public void Toggle()
        {
            if (IsActive) Deactivate(); else Activate();
        }

        public object InvokeCommand(string command)
        {
            OnInvoke?.Invoke(command);
            var result = QuantumConsoleProcessor.InvokeCommand(command);
            if (result != null) Debug.Log(result);
            return result;
        }
    }
}

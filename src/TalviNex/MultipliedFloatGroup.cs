using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace TalviNex
{
    /// <summary>
    /// A set of values (move speeds...) that all scale with one Multiplier, which status effects and cheats raise
    /// and lower. Each value hands its scaled result to whatever it drives through its UnityEvent.
    /// </summary>
    public class MultipliedFloatGroup : MonoBehaviour
    {
        [Serializable]
        private class Entry
        {
            public string Name;
            public float BaseValue = 1f;
            public UnityEvent<float> OnValueChanged = new UnityEvent<float>();
        }

        [SerializeField] private List<Entry> _entries = new List<Entry>();
        [SerializeField] private float _multiplier = 1f;

        public event Action<float> OnMultiplierChanged;

        public float Multiplier
        {
            get => _multiplier;
            set
            {
                if (Mathf.Approximately(_multiplier, value))
                    return;

                _multiplier = value;
                Apply();
                OnMultiplierChanged?.Invoke(_multiplier);
            }
        }

        private void Start()
        {
            Apply();
        }

        /// <summary>
        /// The scaled value of the named entry; the multiplier alone when there is no such entry.
        /// </summary>
        public float GetValue(string entryName)
        {
            var entry = _entries.Find(x => x.Name == entryName);
            return entry != null ? entry.BaseValue * _multiplier : _multiplier;
        }

        private void Apply()
        {
            foreach (var entry in _entries)
                entry?.OnValueChanged?.Invoke(entry.BaseValue * _multiplier);
        }
    }
}

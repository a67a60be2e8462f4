using System;
using System.Linq;
using UnityEngine;

namespace TalviNex
{
    /// <summary>
    /// Whether each part of the HUD is shown. Every Hide of a part must be matched by a Show
    /// before the part comes back, so nested screens can each hide the HUD; Close keeps a part
    /// off until Reset.
    /// </summary>
    public static class HUDVisibilityController
    {
        private static readonly HUDType[] TYPES = ((HUDType[])Enum.GetValues(typeof(HUDType)))
            .Where(x => x != HUDType.None && x != HUDType.All).ToArray();

        private static readonly int[] _hideCounts = new int[TYPES.Length];
        private static HUDType _closed;

        /// <summary>
        /// Raised for each part whose visibility changed, with its hide count.
        /// </summary>
        public static event Action<HUDType, int> OnVisibilityChanged;

        /// <summary>
        /// While set, Show and Hide are ignored (the HUD is switched off by hand).
        /// </summary>
        public static bool ForceVisibilityControl { get; set; }

        /// <summary>
        /// The hide count of each part.
        /// </summary>
        public static int[] VisibilityCount => (int[])_hideCounts.Clone();

        [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.SubsystemRegistration)]
        private static void Initialize()
        {
            OnVisibilityChanged = null;
            ForceVisibilityControl = false;
            Array.Clear(_hideCounts, 0, _hideCounts.Length);
            _closed = HUDType.None;
        }

        public static bool IsShowed(HUDType type)
        {
            for (int i = 0; i < TYPES.Length; i++)
            {
                if ((type & TYPES[i]) != 0 && (_hideCounts[i] > 0 || (_closed & TYPES[i]) != 0))
                {
                    return false;
                }
            }

            return true;
        }

        public static void Hide(HUDType type = HUDType.All) => Change(type, +1);

        public static void Show(HUDType type = HUDType.All) => Change(type, -1);

        /// <summary>
        /// Keeps the parts off, whatever Show is called, until Reset.
        /// </summary>
        public static void Close(HUDType type = HUDType.All)
        {
            Apply(() => _closed |= type, type);
        }

        /// <summary>
        /// Forgets every Hide and Close; with <paramref name="notify"/> the parts are told, so
        /// they all show again.
        /// </summary>
        public static void Reset(bool notify)
        {
            Array.Clear(_hideCounts, 0, _hideCounts.Length);
            _closed = HUDType.None;
            if (notify)
            {
                for (int i = 0; i < TYPES.Length; i++)
                {
                    OnVisibilityChanged?.Invoke(TYPES[i], 0);
                }
            }
        }

        private static void Change(HUDType type, int delta)
        {
            if (ForceVisibilityControl)
            {
                return;
            }

            Apply(() =>
            {
                for (int i = 0; i < TYPES.Length; i++)
                {
                    if ((type & TYPES[i]) != 0)
                    {
                        _hideCounts[i] = Math.Max(0, _hideCounts[i] + delta);
                    }
                }
            }, type);
        }

        private static void Apply(Action change, HUDType type)
        {
            var before = TYPES.Select(IsShowed).ToArray();
            change();
            for (int i = 0; i < TYPES.Length; i++)
            {
                if ((type & TYPES[i]) != 0 && before[i] != IsShowed(TYPES[i]))
                {
                    OnVisibilityChanged?.Invoke(TYPES[i], _hideCounts[i]);
                }
            }
        }
    }
}

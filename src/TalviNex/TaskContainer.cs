/*
 * Holds one owner's serialized tasks and rates the owner by its weakest task. CurrentTier is the
 * minimum tier over the non-null tasks, capped at the number of tiers, and is 0 when there are
 * none. The tier-to-character and tier-to-animation-state arrays are indexed from tier 0 and clamp
 * out-of-range tiers to their ends, while Advantages starts at tier 1.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Localization;

namespace TalviNex
{
    /// <summary>
    /// The tasks of one owner (an encyclopedia page...) and its tiers: the owner's tier is the lowest tier among
    /// its tasks. Tier 0 is "none"; tiers 1.. are named by _tierCharacters (C, B, A, S by default).
    /// </summary>
    [Serializable]
    public class TaskContainer<T> where T : Task
    {
        [SerializeField]
        private List<T> _tasks = new List<T>();

        [SerializeField, Min(1)]
        private int _numberOfTiers = 4;

        [SerializeField]
        [Tooltip("단계별 표시 문자 (0단계 포함)")]
        private string[] _tierCharacters = { "-", "C", "B", "A", "S" };

        [SerializeField]
        [Tooltip("단계별 도장 애니메이션 상태 이름 (0단계 포함)")]
        private string[] _stampAnimationStates = { "", "Stamp_C", "Stamp_B", "Stamp_A", "Stamp_S" };

        [SerializeField]
        [Tooltip("단계별 혜택 설명 (1단계부터)")]
        private LocalizedString[] _advantages = Array.Empty<LocalizedString>();

        public List<T> Tasks => _tasks;

        public int NumberOfTiers => _numberOfTiers;

        public LocalizedString[] Advantages => _advantages;

        public int CurrentTier
        {
            get
            {
                if (_tasks.Count == 0)
                    return 0;

                // Starts at int.MaxValue so the first task sets it; if it is still there, every
                // entry was null and the tier is 0.
                int tier = int.MaxValue;
                foreach (var task in _tasks)
                {
                    if (task != null)
                        tier = Mathf.Min(tier, task.CurrentTier);
                }

                // Tasks with tiers 3, 1 and 2 give 1, shown as "C"; a task above _numberOfTiers is
                // capped to it.
                return tier == int.MaxValue ? 0 : Mathf.Min(tier, _numberOfTiers);
            }
        }

        public string GetTierCharacter(int tier)
        {
            if (_tierCharacters == null || _tierCharacters.Length == 0)
                return tier.ToString();

            // Tier 7 with five characters clamps to index 4, "S"; a negative tier gives "-".
            return _tierCharacters[Mathf.Clamp(tier, 0, _tierCharacters.Length - 1)];
        }

        public string GetStampAnimationStateByTier(int tier)
        {
            // With no animation states the tier character is used as the state name.
            if (_stampAnimationStates == null || _stampAnimationStates.Length == 0)
                return GetTierCharacter(tier);

            return _stampAnimationStates[Mathf.Clamp(tier, 0, _stampAnimationStates.Length - 1)];
        }
    }
}

using System;
using UnityEngine;
using UnityEngine.Localization;

namespace TalviNex
{
    /// <summary>
    /// A challenge with a score kept in an Int global variable and one goal score per tier: reaching a goal
    /// raises the task to that tier. Tasks are assets owned by the page (or other user) whose TaskContainer lists
    /// them; _parent is that owner.
    /// </summary>
    [CreateAssetMenu(menuName = "TalviNex/Task")]
    public class Task : ScriptableObject
    {
        [SerializeField]
        protected ScriptableObject _parent;

        [SerializeField]
        private LocalizedString _localizedName = new LocalizedString();

        [SerializeField]
        [GlobalVariableSelector(GlobalVariableData.Type.Int)]
        [Tooltip("점수를 저장하는 Int 타입 GlobalVariable")]
        private int _variableID;

        [SerializeField]
        [Tooltip("단계별 목표 점수 (오름차순)")]
        private int[] _goalScoresForEachTiers = Array.Empty<int>();

        public LocalizedString LocalizedName => _localizedName;

        public int VariableID => _variableID;

        public int[] GoalScoresForEachTiers => _goalScoresForEachTiers;

        public ScriptableObject Parent
        {
            get => _parent;
            internal set => _parent = value;
        }

        /// <summary>
        /// Without a variable (id 0 or less) the score is always 0.
        /// </summary>
        public int Score
        {
            get => _variableID > 0 ? GlobalVariable.Get<int>(_variableID) : 0;
            protected set
            {
                if (_variableID > 0)
                    GlobalVariable.Set(_variableID, value);
            }
        }

        /// <summary>
        /// How many goals the score has reached (0 to the number of goals).
        /// </summary>
        public int CurrentTier
        {
            get
            {
                int score = Score;
                return Array.FindLastIndex(_goalScoresForEachTiers, goal => score >= goal) + 1;
            }
        }

        /// <summary>
        /// The goal of the next tier, or the last goal once every tier is reached.
        /// </summary>
        public int GoalScore
        {
            get
            {
                if (_goalScoresForEachTiers.Length == 0)
                    return 0;

                return _goalScoresForEachTiers[Mathf.Min(CurrentTier, _goalScoresForEachTiers.Length - 1)];
            }
        }

        public virtual void AddScore(int addedScore = 1)
        {
            Score += addedScore;
        }

        /// <summary>
        /// Progress over all tiers as 0 to 1: each tier is an equal share, filled by the score between its goals.
        /// </summary>
        public float GetProgress(int numberOfTiers)
        {
            if (numberOfTiers <= 0 || _goalScoresForEachTiers.Length == 0)
                return 0f;

            int tier = CurrentTier;
            if (tier >= numberOfTiers || tier >= _goalScoresForEachTiers.Length)
                return 1f;

            int previousGoal = tier > 0 ? _goalScoresForEachTiers[tier - 1] : 0;
            int nextGoal = _goalScoresForEachTiers[tier];
            float part = nextGoal > previousGoal ? Mathf.Clamp01((Score - previousGoal) / (float)(nextGoal - previousGoal)) : 1f;
            return Mathf.Clamp01((tier + part) / numberOfTiers);
        }
    }
}

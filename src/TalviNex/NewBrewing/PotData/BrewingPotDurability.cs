using UnityEngine;
using UnityEngine.Events;

namespace TalviNex.NewBrewing.PotData
{
    /// <summary>
    /// One pot's durability seen by the management (repair) UI: its key is the pot's ID, which is also the key
    /// of its management data.
    /// </summary>
    public class BrewingPotDurability : IManageable
    {
        public string BrewingPotId { get; }

        public event UnityAction OnRecoveryCompleted;
        public event UnityAction<IManageable> OnCurrentValueChanged;

        public BrewingPotDurability(string brewingPotId)
        {
            BrewingPotId = brewingPotId;
        }

        public string Key => BrewingPotId;
        public bool IsAvailable => BrewingPotDataHandler.GetCurrentDurability(BrewingPotId).HasValue;
        public float CurrentValue => BrewingPotDataHandler.GetCurrentDurability(BrewingPotId) ?? 0f;
        public float MaxValue => BrewingPotDataHandler.MaxDurability;
        public float RecoverEfficiency => 1f;

        public void Recover(float value)
        {
            BrewingPotDataHandler.IncreaseDurability(BrewingPotId, value);
            if (CurrentValue >= MaxValue)
                OnRecoveryCompleted?.Invoke();
        }

        internal void NotifyChanged()
        {
            OnCurrentValueChanged?.Invoke(this);
        }
    }
}

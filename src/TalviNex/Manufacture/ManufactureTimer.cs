using System;
using Opsive.UltimateInventorySystem.Core;
using TalviNex.UI;
using UnityEngine;

namespace TalviNex.Manufacture
{
    // ManufactureTimer and its generic form ManufactureTimer<T> share this file.

    /// <summary>
    /// The timer of a machine's work. Started when the work starts, it ends when the time is up; it is finished
    /// when the output has been taken, which clears it.
    /// </summary>
    public abstract class ManufactureTimer : MonoBehaviour
    {
        public Action OnTimerStarted = () => { };
        public Action OnTimerEnd = () => { };
        public Action OnTimerFinished = () => { };

        public bool IsRunning { get; protected set; }

        public abstract ITimerUIDataModelScheme TimerUIData { get; protected set; }

        /// <summary>
        /// Clears the timer once its output has been taken.
        /// </summary>
        public void FinishTimer()
        {
            IsRunning = false;
            TimerUIData = null;
            OnTimerFinished.Invoke();
        }
    }

    /// <summary>
    /// A timer measured in T (e.g. game seconds as float).
    /// </summary>
    public abstract class ManufactureTimer<T> : ManufactureTimer
    {
        public abstract void StartTimer(ItemDefinition ingredientItem, ItemDefinition outputItem, int outputQuantity, T startTime, T endTime);
    }
}

using System.Collections;
using Opsive.UltimateInventorySystem.Core;
using static TalviNex.Encyclopedia;
using TalviNex.UI;
using UnityEngine;

namespace TalviNex.Manufacture.Module
{
    public class RoasterTimer : ManufactureTimer<float>
    {
        internal RoasterTimerData _timerData;
        
        public override ITimerUIDataModelScheme TimerUIData
        {
            get => _timerData;
            protected set => _timerData = (RoasterTimerData)value;
        }

        public override void StartTimer(ItemDefinition ingredientItem, ItemDefinition outputItem, int outputQuantity, float startTime, float endTime)
        {
            IsRunning = true;
            _timerData = new RoasterTimerData { _startTime = startTime, _endTime = endTime, _ingredientItem = ingredientItem, _outputItem = outputItem, _outputQuantity = outputQuantity };
            OnTimerStarted.Invoke();

            // A timer started again while running adds a second coroutine, and OnTimerEnd then
            // fires once for each run.
            StartCoroutine(CheckTime(endTime));
        }

        IEnumerator CheckTime(float endTime)
        {
            // The counter starts at the current game time and adds frame deltas, so endTime is an
            // absolute UnityEngine.Time.time value. A duration alone would end the timer at once.
            var elapsedTime = UnityEngine.Time.time;

            //타이머가 실행되는 시간 동안 실행할 코드
            while (elapsedTime <= endTime)
            {
                elapsedTime += UnityEngine.Time.deltaTime;
                yield return null;
            }

            OnTimerEnd.Invoke();
        }
    }
}

/*
 * Works out a manufacturing run's progress from two game-clock readings rather than adding up time
 * frame by frame. StartProgression stores the start date and the estimate and switches the base
 * class to Working. From then on the base Update calls MeasureProgress every frame, and each call
 * recomputes elapsed time as TimeManager.CurrentTime minus the start date. OnSave writes the
 * tracking flag, start date and estimate under SaveKey. OnLoad reads them back and passes the flag
 * to RestoreState, so a loaded run comes back as Working or as Finished depending on how much game
 * time has passed since the save.
 */
using TalviNex.Save;
using TalviNex.Time;

namespace TalviNex.Manufacture.Module.Progression
{
    // Progress measured on the game clock: a run started at a game date finishes once the
    // estimate has passed on TimeManager, also while the machine was not loaded.
    public class GameTimeProgressionModule : ManufactureProgressionModule
    {
        [System.Serializable]
        public class SaveData
        {
            public bool WasTracking;
            public GameDateTime StartedDate;
            public GameTime EstimateTime;
        }

        private bool _isTracking;
        private GameDateTime _startedDate;
        private GameTime _estimateTime;

        protected override string _saveKeyPostfix => "GameTimeProgressionModule";

        public void StartProgression(GameTime estimateTime)
        {
            _isTracking = true;
            // Only the start point is stored, so elapsed time always follows the current game
            // clock and nothing is lost while the module is not updating.
            _startedDate = TimeManager.CurrentTime;
            _estimateTime = estimateTime;
            SetState(ManufactureProgressionState.Working);
        }

        // Elapsed game time of the run, held between zero and the estimate; null when no run.
        public GameTime? GetElapsedTime()
        {
            if (!_isTracking)
            {
                return null;
            }

            var elapsed = TimeManager.CurrentTime - _startedDate;
            // If the clock reads earlier than the start date, elapsed time is reported as zero
            // instead of a negative value.
            if (elapsed.TotalMilliSeconds < 0L)
            {
                return GameTime.Zero;
            }

            // Capped at the estimate, so elapsed time never exceeds the estimate: with a 2-hour
            // estimate and 3 hours passed, the result is 2 hours, and GetRemainingTime then gives
            // zero rather than a negative value.
            return elapsed > _estimateTime ? _estimateTime : elapsed;
        }

        public GameTime? GetRemainingTime()
        {
            var elapsed = GetElapsedTime();
            // For example, a 60-minute estimate with 45 minutes elapsed leaves 15 minutes; there
            // is no value when no run is being tracked.
            return elapsed.HasValue ? _estimateTime - elapsed.Value : (GameTime?)null;
        }

        protected override double MeasureProgress()
        {
            var elapsed = GetElapsedTime();
            if (!elapsed.HasValue)
            {
                return 0d;
            }

            // A zero or negative estimate counts as already complete, which also avoids a division
            // by zero. Otherwise the result is a ratio: 30 minutes into a 120-minute estimate
            // gives 0.25.
            return _estimateTime.TotalMilliSeconds <= 0L ? 1d : (double)elapsed.Value.TotalMilliSeconds / _estimateTime.TotalMilliSeconds;
        }

        protected override void ResetProgression()
        {
            // _startedDate is left unchanged; it is only read while _isTracking is true.
            _isTracking = false;
            _estimateTime = GameTime.Zero;
        }

        public override void OnSave()
        {
            SaveFunction.Save(SaveKey, new SaveData { WasTracking = _isTracking, StartedDate = _startedDate, EstimateTime = _estimateTime });
        }

        public override void OnLoad()
        {
            // If there is no saved entry, or the entry is null, the current fields and state stay
            // as they are and RestoreState is not called.
            if (!SaveFunction.Load(SaveKey, out SaveData data) || data == null)
            {
                return;
            }

            _isTracking = data.WasTracking;
            _startedDate = data.StartedDate;
            _estimateTime = data.EstimateTime;
            RestoreState(_isTracking);
        }
    }
}

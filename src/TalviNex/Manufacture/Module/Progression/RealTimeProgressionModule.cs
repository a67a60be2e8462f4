/*
 * Times a manufacturing run in seconds of play: Update adds the frame's deltaTime while the state
 * is Working, and MeasureProgress divides that total by the estimate. Unity's deltaTime is scaled
 * by Time.timeScale, so time passes more slowly at a lower scale and not at all while the scale is
 * 0. Time during which Update does not run is never counted. The elapsed and estimated seconds are
 * saved, so a loaded run continues from the same fraction.
 */
using TalviNex.Save;

namespace TalviNex.Manufacture.Module.Progression
{
    // Progress measured in real seconds of play: the frame time adds up while the machine runs.
    public class RealTimeProgressionModule : ManufactureProgressionModule
    {
        [System.Serializable]
        public class SaveData
        {
            public bool WasTracking;
            public double ElapsedSeconds;
            public double EstimateSeconds;
        }

        private bool _isTracking;
        private double _elapsedSeconds;
        private double _estimateSeconds;

        protected override string _saveKeyPostfix => "RealTimeProgressionModule";

        public void StartProgression(double estimateSeconds)
        {
            _isTracking = true;
            // Starting a run always restarts the count from zero, even if a run was already in
            // progress.
            _elapsedSeconds = 0d;
            _estimateSeconds = estimateSeconds;
            SetState(ManufactureProgressionState.Working);
        }

        protected override double MeasureProgress()
        {
            if (!_isTracking)
            {
                return 0d;
            }

            // For example, 15 seconds out of a 60-second estimate gives 0.25. An estimate of zero
            // or less counts as complete at once.
            return _estimateSeconds <= 0d ? 1d : _elapsedSeconds / _estimateSeconds;
        }

        protected override void Update()
        {
            if (GetCurrentState() == ManufactureProgressionState.Working)
            {
                // Time is added before base.Update runs, so the measurement taken in the same
                // frame already includes this frame's time.
                _elapsedSeconds += UnityEngine.Time.deltaTime;
            }

            base.Update();
        }

        protected override void ResetProgression()
        {
            _isTracking = false;
            _elapsedSeconds = 0d;
            _estimateSeconds = 0d;
        }

        public override void OnSave()
        {
            SaveFunction.Save(SaveKey, new SaveData { WasTracking = _isTracking, ElapsedSeconds = _elapsedSeconds, EstimateSeconds = _estimateSeconds });
        }

        public override void OnLoad()
        {
            if (!SaveFunction.Load(SaveKey, out SaveData data) || data == null)
            {
                return;
            }

            _isTracking = data.WasTracking;
            _elapsedSeconds = data.ElapsedSeconds;
            _estimateSeconds = data.EstimateSeconds;
            // Passes the tracking flag to the base class, which picks Working or Finished from the
            // restored seconds.
            RestoreState(_isTracking);
        }
    }
}

/*
 * A shared state machine for a machine's production run. Derived classes supply MeasureProgress
 * and ResetProgression, and they call SetState when a run starts or is restored. Every state
 * change is forwarded to Machine before the matching progress report, and a progress report is
 * only sent when the value has changed. While the state is Working, Update reports progress each
 * frame and switches to Finished once the raw measurement reaches 1. Calls made during
 * initialization always report, even when nothing has changed, so the machine receives a complete
 * picture once it is set up.
 */
using System;

namespace TalviNex.Manufacture.Module.Progression
{
    // Tracks one run of a progression machine: Idle until started, Working while the progress
    // grows, Finished at 1. Each frame the progress is measured and handed to the machine.
    public abstract class ManufactureProgressionModule : ManufactureMachineModule
    {
        private ManufactureProgressionState _state = ManufactureProgressionState.Idle;
        /// <summary>
        /// -1 lies outside every value GetCurrentProgress can return, so the first report can never
        /// be mistaken for a repeat and skipped.
        /// </summary>
        private double _reportedProgress = -1d;

        public ManufactureProgressionState GetCurrentState() => _state;

        public double GetCurrentProgress()
        {
            switch (_state)
            {
                case ManufactureProgressionState.Working:
                    // Derived measurements can go past 1 or below 0; for example, 1.2 is reported
                    // as 1.
                    return Math.Clamp(MeasureProgress(), 0d, 1d);
                case ManufactureProgressionState.Finished:
                    return 1d;
                default:
                    return 0d;
            }
        }

        protected abstract double MeasureProgress();

        protected abstract void ResetProgression();

        public void ClearProgression()
        {
            // The derived data is cleared first, and then SetState sends Idle together with a
            // progress value of 0.
            ResetProgression();
            SetState(ManufactureProgressionState.Idle);
        }

        protected void SetState(ManufactureProgressionState state, bool initialization = false)
        {
            _state = state;
            // The machine is told about the new state before it receives the progress that goes
            // with it.
            Machine.ProgressionModule_StateChanged(state, initialization);
            ReportProgress(initialization);
        }

        private void ReportProgress(bool initialization = false)
        {
            var progress = GetCurrentProgress();
            // Uses exact equality, so a progress value that has not moved does not trigger another
            // callback. Initialization reports bypass this check.
            if (!initialization && progress == _reportedProgress)
            {
                return;
            }

            _reportedProgress = progress;
            Machine.ProgressionModule_ProgressChanged(progress, initialization);
        }

        protected virtual void Update()
        {
            if (_state != ManufactureProgressionState.Working)
            {
                return;
            }

            // The report comes before the finish check. On the frame progress reaches 1, the
            // clamped value 1 is sent here, and SetState's own report of 1 is then skipped as a
            // duplicate.
            ReportProgress();
            // Uses the unclamped measurement, so a value past 1 (for example, 1.05) also finishes
            // the run.
            if (MeasureProgress() >= 1d)
            {
                SetState(ManufactureProgressionState.Finished);
            }
        }

        public override void OnMachineInitialized()
        {
            // Sends the current state again as an initialization, so the machine gets the state
            // and progress even if they were set before it was ready.
            SetState(_state, true);
        }

        // A loaded run resumes in the state its saved progress gives.
        protected void RestoreState(bool wasTracking)
        {
            if (!wasTracking)
            {
                SetState(ManufactureProgressionState.Idle, true);
                return;
            }

            // For example, a run whose saved progress already measures 1.0 comes back as Finished
            // rather than Working.
            SetState(MeasureProgress() >= 1d ? ManufactureProgressionState.Finished : ManufactureProgressionState.Working, true);
        }
    }
}

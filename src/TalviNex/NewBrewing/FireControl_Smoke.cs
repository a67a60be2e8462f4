/*
 * Shows smoke during a fire-control phase. Start turns the particles on and waits one second.
 * Update adds up elapsed time, and IsFinished compares that total with Smoke_Duration. End and
 * Cleanup both turn the particles off.
 */
using System.Collections;
using TalviNex.Core.ContentDatabase.Brewing.Data;
using UnityEngine;

namespace TalviNex.NewBrewing
{
    /// <summary>
    /// Turns smoke particles on for Smoke_Duration seconds.
    /// </summary>
    internal class FireControl_Smoke : BrewingInterrupter<FireControlPhaseProcessor, Core.ContentDatabase.Brewing.Data.BrewingPhase.FireControlPhaseData, Core.ContentDatabase.Brewing.Data.GoalData.FireControlPhaseGoalData>
    {
        /// <summary>
        /// A difficulty with no entry in DifficultyDependent gives weight 0.
        /// </summary>
        public override float Weight
        {
            get
            {
                return _phaseData.DifficultyDependent.TryGetValue(_difficulty, out var data)
                    ? data.Smoke_InterrupterWeight
                    : 0;
            }
        }

        /// <summary>
        /// Zero when the difficulty has no entry, so the base SetInvincibleMode and
        /// CheckInvincibleMode do nothing.
        /// </summary>
        public override float InvincibleTime
        {
            get
            {
                return _phaseData.DifficultyDependent.TryGetValue(_difficulty, out var data)
                    ? data.Smoke_InvincibleTime
                    : 0;
            }
        }

        /// <summary>
        /// Seconds summed by Update, separate from the base class's grace-time counter.
        /// </summary>
        private float _time;

        public FireControl_Smoke(BrewingPhaseProcessor processor) : base(processor)
        {
        }

        public override IEnumerator Start()
        {
            _flowHandler.FireControl_SetSmokeParticle(true);

            // One-second pause so the smoke builds up before the interrupter counts as started.
            yield return new WaitForSeconds(1f);
        }

        public override void Update()
        {
            _time += UnityEngine.Time.deltaTime;
        }

        public override IEnumerator End()
        {
            // Turns smoke off first, then waits one second for it to clear.
            Cleanup();
            
            yield return new WaitForSeconds(1f);
        }

        /// <summary>
        /// End calls this too, so anything added here also runs on a normal end.
        /// </summary>
        public override void Cleanup()
        {
            _flowHandler.FireControl_SetSmokeParticle(false);
        }

        /// <summary>
        /// With Smoke_Duration 3 and half-second frames, this turns true after the sixth Update,
        /// since the check is &gt;=.
        /// </summary>
        public override bool IsFinished() => _time >= _phaseData.Smoke_Duration;
    }
}

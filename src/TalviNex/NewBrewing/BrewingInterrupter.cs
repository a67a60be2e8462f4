/*
 * Base for brewing interrupters, which are timed disruptions of a brewing phase. Each one has
 * coroutine hooks (BeforeStart, Start, End), a per-frame Update, a synchronous Cleanup and an
 * IsFinished check. Subclasses supply Weight and InvincibleTime. The non-generic base reaches the
 * flow handler and the recipe difficulty through the processor. The generic subclass casts the
 * processor and its step's phase data and goal data to concrete types once, in its constructor, so
 * a mismatched type throws InvalidCastException when the interrupter is built.
 */
using System.Collections;
using TalviNex.Core.ContentDatabase.Brewing.Data;
using UnityEngine;

namespace TalviNex.NewBrewing
{
    public abstract class BrewingInterrupter
    {
        protected IBrewingFlowHandlerScheme _flowHandler => _processor.FlowHandler;
        
        protected BrewingDifficulty _difficulty => _processor.Recipe.Difficulty;
        
        public abstract float Weight { get; }
        public abstract float InvincibleTime { get; }
        
        private BrewingPhaseProcessor _processor;
        private bool _safeModeOn = true;
        private float _safeTimeTick;
        
        protected BrewingInterrupter(BrewingPhaseProcessor processor)
        {
            _processor = processor;
        }

        public virtual IEnumerator BeforeStart()
        {
            yield break;
        }
        
        public virtual IEnumerator Start()
        {
            yield break;
        }

        public virtual void Update()
        {
        }
        
        
        public void SetInvincibleMode(bool on)
        {
            // A non-positive InvincibleTime turns off invincibility handling entirely, so this
            // method and CheckInvincibleMode do nothing.
            if (InvincibleTime <= 0f) return;
            
            _flowHandler.SetInvincibleMode(on);
        }

        /// <summary>
        /// Each call adds the frame's deltaTime while safe mode is on. When the sum reaches
        /// InvincibleTime, invincibility is switched off once. _safeModeOn starts true and is never
        /// set back, so with InvincibleTime 1.5 the switch-off happens on the first call where the
        /// total reaches 1.5 and never again.
        /// </summary>
        public void CheckInvincibleMode()
        {
            if (InvincibleTime <= 0f) return;
            
            if (_safeModeOn)
            {
                _safeTimeTick += UnityEngine.Time.deltaTime;
                
                if (_safeTimeTick >= InvincibleTime)
                {
                    _safeModeOn = false;
                    
                    _flowHandler.SetInvincibleMode(false);
                }
            }
        }

        public virtual IEnumerator End()
        {
            yield break;
        }

        public virtual void Cleanup()
        {
        }

        /// <summary>
        /// The default never reports completion; each concrete interrupter overrides this with its
        /// own end condition.
        /// </summary>
        public virtual bool IsFinished() => false;
    }

    public abstract partial class BrewingInterrupter<TProcessor, TPhaseData, TGoalData> : BrewingInterrupter
        where TProcessor : BrewingPhaseProcessor
        where TPhaseData : Core.ContentDatabase.Brewing.Data.BrewingPhase.BrewingPhaseData
        where TGoalData : Core.ContentDatabase.Brewing.Data.GoalData.BrewingPhaseGoalData
    {
        protected TProcessor _processor { get; }

        protected TPhaseData _phaseData { get; }
        
        protected TGoalData _goalData { get; }

        protected BrewingInterrupter(BrewingPhaseProcessor processor) : base(processor)
        {
            _processor = (TProcessor)processor;
            _phaseData = (TPhaseData)processor.BrewingStep.BrewingPhase;
            _goalData = (TGoalData)processor.BrewingStep.GoalData;
        }
    }
}

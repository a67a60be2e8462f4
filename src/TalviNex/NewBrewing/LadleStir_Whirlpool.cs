/*
 * Whirlpool interrupter for the ladle-stirring phase. It picks a random direction, plays a start
 * animation on the Water animator layer and then adds ±0.5 to the processor's stirring speed. It
 * counts its own time in Update and reports finished after the phase's Whirlpool_Duration. End and
 * Cleanup both remove the speed bonus and the sprite flip.
 */
using System.Collections;
using TalviNex.Core.Animation;
using TalviNex.Core.ContentDatabase.Brewing.Data.BrewingPhase;
using TalviNex.Core.ContentDatabase.Brewing.Data.GoalData;
using UnityEngine;

namespace TalviNex.NewBrewing
{
    internal class LadleStir_Whirlpool : BrewingInterrupter<LadleStirPhaseProcessor, LadleStirPhaseData, LadleStirPhaseGoalData>
    {
        #region Fields
        private int _animationLayer;
        private float _time;
        private int _stirringDirection;
        #endregion

        /// <summary>
        /// Looked up per difficulty, and a missing entry gives weight 0, the lowest possible queue
        /// key.
        /// </summary>
        public override float Weight =>
            _phaseData.DifficultyDependent.TryGetValue(_difficulty, out var difficultyData) ? difficultyData.Whirlpool_InterrupterWeight : 0;

        public override float InvincibleTime =>
            _phaseData.DifficultyDependent.TryGetValue(_difficulty, out var difficultyData) ? difficultyData.Whirlpool_InvincibleTime : 0;

        public LadleStir_Whirlpool(BrewingPhaseProcessor processor) : base(processor)
        {
        }

        #region Coroutine
        public override IEnumerator Start()
        {
            _animationLayer = _flowHandler.Animator.GetLayerIndex("Water");
            // Random.Range(0, 2) yields 0 or 1, which maps to -1 or +1; -1 also flips the water
            // sprite.
            _stirringDirection = (int)((Random.Range(0, 2) - 0.5f) * 2f);
            _flowHandler.SetFlipWaterSpriteRenderer(_stirringDirection < 0);
            _flowHandler.Animator.Play("Whirlpool_Start", _animationLayer);

            yield return _flowHandler.Animator.WaitForCompletion("Whirlpool_Start", _animationLayer);
            // The speed bonus begins only after the start animation completes.
            _processor.AdditionalStirringSpeed = _stirringDirection * 0.5f;
        }

        public override void Update()
        {
            // Time counts only once Start completes, because the interrupter loop awaits Start
            // before it calls Update.
            _time += UnityEngine.Time.deltaTime;
        }

        public override IEnumerator End()
        {
            _processor.AdditionalStirringSpeed = 0;
            _flowHandler.Animator.Play("Whirlpool_End", _animationLayer);

            yield return _flowHandler.Animator.WaitForCompletion("Whirlpool_End", _animationLayer);
            _flowHandler.SetFlipWaterSpriteRenderer(false);
        }
        #endregion

        public override void Cleanup()
        {
            // Immediate teardown that does not wait for the end animation.
            _flowHandler.SetFlipWaterSpriteRenderer(false);
            _processor.AdditionalStirringSpeed = 0;
            _flowHandler.Animator.Play("Whirlpool_End", _animationLayer);
        }

        public override bool IsFinished()
        {
            return _time >= _phaseData.Whirlpool_Duration;
        }
    }
}

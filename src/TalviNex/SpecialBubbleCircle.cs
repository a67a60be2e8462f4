/*
 * Runs a bubble circle that is always powered: each enable marks it as holding a mana flame, sets
 * the on colour and jumps straight to the on-idle state. Its carriers' level-transition request is
 * handled here. The circle resets its bubble state, then either raises the conditional event, when
 * the Lua condition is set and true, or passes the player through the MonoGate.
 */
using DG.Tweening;
using NaughtyAttributes;
using PixelCrushers.DialogueSystem;
using UnityEngine;
using UnityEngine.Events;

namespace TalviNex
{
    public class SpecialBubbleCircle : BubbleCircleBase
    {
        [SerializeField, Label("모노 게이트")]
        private MonoGate _monoGate;

        [SerializeField, Label("루아 조건식")]
        private string _luaCondition;

        [SerializeField, Label("루아 조건식을 만족할 경우 씬을 이동하는 대신 호출될 이벤트")]
        private UnityEvent<SpecialBubbleCircle> _onConditionalEventTriggered;

        internal override BubbleCarrier.RequestSource _requestSource => BubbleCarrier.RequestSource.SpecialBubbleCircle;

        protected override void OnEnable()
        {
            base.OnEnable();

            // Skips the TurnOn sequence entirely, so no turn-on events are raised for this circle.
            _hasManaFlame = true;
            SetColor(_onColor);
            SetBoolForAnimators(_hasManaFlameHash, true);
            PlayForAnimators(ON_IDLE_ANIMATION_NAME);
        }

        protected override void RegisterCarrierEvents(BubbleCarrier bubbleCarrier)
        {
            bubbleCarrier.RequestGameLevelTransition += BubbleCarrierOnRequestGameLevelTransition;
        }

        private void BubbleCarrierOnRequestGameLevelTransition(BubbleCarrier bubbleCarrier)
        {            
            SetBoolForAnimators(_isActivatedHash, false);
            _hasBubble = false;
            // Unsubscribing means each carrier can trigger the transition only once.
            bubbleCarrier.RequestGameLevelTransition -= BubbleCarrierOnRequestGameLevelTransition;

            // An empty condition always falls through to the gate.
            if (!string.IsNullOrEmpty(_luaCondition) && Lua.IsTrue(_luaCondition))
            {
                _onConditionalEventTriggered?.Invoke(this);
                return;
            }
            
            _monoGate.Pass(PlayerCharacterFinder.GameObject);
        }
    }
}

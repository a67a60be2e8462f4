/*
 * Qualifies an indicator when its sprite renderer is visible to a camera and a quest conversation
 * condition for the given title passes. Time changes, dialogue start and end, and the renderer
 * becoming visible or invisible each queue a coroutine that recomputes the condition and asks the
 * indicator to re-evaluate. A static lock shared by all instances spreads these recomputations
 * across frames.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using PixelCrushers.DialogueSystem;
using TalviNex.Time;
using TalviNex.Utility;
using UnityEngine;
using UnityEngine.Serialization;

namespace TalviNex.UI.EntityIndication.ViewModels.Rules
{
    /// <summary>
    /// 오브젝트가 화면에 보일 때 + 조건 하나라도 만족할 때 대화 타이틀 표시
    /// </summary>
    [Serializable]
    public class ConversationBubbleIndicationRule : EntityIndicationRule
    {
        [SerializeField]
        private string _conversationTitle;

        [FormerlySerializedAs("_spriteRendererView")]
        [SerializeField]
        private SpriteRenderer _targetBodySpriteRenderer;

        private ConversationBubbleBinder _conversationBubbleBinder;

        /// <summary>
        /// Shared across every instance of this rule, while _isLockingUpdateQueue records whether
        /// this instance holds it so OnDispose can release only its own lock.
        /// </summary>
        private static bool _isUpdateQueueLocked = false;
        private bool _isLockingUpdateQueue = false;
        private bool _isQualified = false;

        public override bool IsQualified()
        {
            return _targetBodySpriteRenderer && _targetBodySpriteRenderer.isVisible && _isQualified;
        }

        protected override void OnInitialize(EntityIndicatorUIViewModel indicator)
        {
            // Both checks throw before any event is subscribed, so a misconfigured rule leaves
            // nothing to unsubscribe.
            if (string.IsNullOrWhiteSpace(_conversationTitle))
                throw new ArgumentException("[ConversationBubbleIndicationRule] Conversation 타이틀이 비어있습니다.");

            if (!_targetBodySpriteRenderer)
                throw new ArgumentException(
                    $"[ConversationBubbleIndicationRule] {_conversationTitle}의 스프라이트 렌더러가 존재하지 않습니다.");

            base.OnInitialize(indicator);

            TimeManager.OnTimeChanged += QueueUpdateVisibility;
            // The dialogue events are hooked only if a DialogueManager exists at initialization.
            if (DialogueManager.Instance)
            {
                DialogueManager.Instance.conversationStarted += OnConversationEvent;
                DialogueManager.Instance.conversationEnded += OnConversationEvent;
            }

            // OnBecameVisible 함수 연결을 위해 MonoBehaviour를 사용
            if (!_targetBodySpriteRenderer.TryGetComponent(out _conversationBubbleBinder))
                _conversationBubbleBinder = _targetBodySpriteRenderer.gameObject.AddComponent<ConversationBubbleBinder>();
            // The binder sits on the renderer's object because Unity sends OnBecameVisible and
            // OnBecameInvisible to components there.
            _conversationBubbleBinder.Bind(this);
        }

        protected override void OnDispose()
        {
            base.OnDispose();
            TimeManager.OnTimeChanged -= QueueUpdateVisibility;
            if (DialogueManager.Instance)
            {
                DialogueManager.Instance.conversationStarted -= OnConversationEvent;
                DialogueManager.Instance.conversationEnded -= OnConversationEvent;
            }

            // Destroying the binder stops visibility changes from queueing further updates.
            if (_conversationBubbleBinder)
            {
                UnityEngine.Object.Destroy(_conversationBubbleBinder);
                _conversationBubbleBinder = null;
            }

            if (_isLockingUpdateQueue)
            {
                _isUpdateQueueLocked = false;
                _isLockingUpdateQueue = false;
            }
        }

        private void OnConversationEvent(Transform actor)
        {
            QueueUpdateVisibility();
        }

        /// <summary>
        /// Each call starts its own coroutine, so several may be waiting at once.
        /// </summary>
        private void QueueUpdateVisibility()
        {
            GlobalCoroutineRunner.StartCoroutine(UpdateVisibilityAsync());
        }

        private IEnumerator UpdateVisibilityAsync()
        {
            // 다른 곳에서 호출하는 경우, 이벤트 전파 시점이 일치하지 않는 문제를 대비해 한 프레임을 대기합니다.
            yield return null;
            // After the one-frame wait, waits while another evaluation holds the static lock, then
            // holds it for one more frame after requesting the update.
            while (_isUpdateQueueLocked)
                yield return null;

            _isUpdateQueueLocked = true;
            _isLockingUpdateQueue = true;

            // Recomputes only the condition flag; renderer visibility is read live in IsQualified.
            _isQualified = ConversationConditionChecker.CheckAnySuccessQuestConversationCondition(_conversationTitle);
            RequestUpdateVisibility();

            yield return null;

            _isUpdateQueueLocked = false;
            _isLockingUpdateQueue = false;
        }

        private class ConversationBubbleBinder : MonoBehaviour
        {
            private ConversationBubbleIndicationRule _rule;

            public void Bind(ConversationBubbleIndicationRule rule)
            {
                _rule = rule;
            }

            private void OnBecameVisible()
            {
                _rule?.QueueUpdateVisibility();
            }

            private void OnBecameInvisible()
            {
                _rule?.QueueUpdateVisibility();
            }
        }
    }
}

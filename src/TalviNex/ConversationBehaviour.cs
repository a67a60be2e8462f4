/*
 * Pauses the director's whole timeline the first time this clip gains weight in play mode, moves
 * the timeline to the clip's end time and starts a Dialogue System conversation. A local handler
 * on conversationEnded then resumes playback at speed 1 and unsubscribes itself.
 */
using System;
using PixelCrushers.DialogueSystem;
using UnityEngine;
using UnityEngine.Playables;

namespace TalviNex
{
    [Serializable]
    public class ConversationBehaviour : PlayableBehaviour
    {
        private PlayableDirector _director;
        [SerializeField, NodeCanvas.ConversationSelector] private string _conversationID;
        /// <summary>
        /// Filled from the clip's end by ConversationClip just before the playable is created.
        /// </summary>
        [NonSerialized] public double EndTime;
        /// <summary>
        /// Limits each behaviour instance to one conversation; nothing in this class resets it.
        /// </summary>
        private bool _played;
        private Playable _rootPlayable => _director.playableGraph.GetRootPlayable(0);

        public override void OnPlayableCreate(Playable playable)
        {
            // The resolver is the director that owns the graph, kept so the whole timeline can be
            // paused.
            _director = playable.GetGraph().GetResolver() as PlayableDirector;
        }

        public override void ProcessFrame(Playable playable, FrameData info, object playerData)
        {
            if (Application.isPlaying == false)
                return;

            if (_played)
                return;

            // Weight above zero means the playhead is inside this clip.
            if (info.weight > 0)
            {
                StartConversation(_conversationID);
                _played = true;
            }
        }

        private void StartConversation(string conversationId)
        {
            void OnDialogueEnd(Transform actor)
            {
                // Unsubscribing first stops the handler from running again for later
                // conversations.
                DialogueManager.Instance.conversationEnded -= OnDialogueEnd;

                if (_director != null)
                {
                    // The graph may already be destroyed if the director stopped while the
                    // dialogue ran.
                    if (_director.playableGraph.IsValid())
                    {
                        _rootPlayable.SetSpeed(1);
                    }

                    return;
                }

                if (_director == null)
                    Debug.Log("[타임라인] 대화가 끝나기 전에 해당 대화를 호출한 PlayableDirector가 제거된 것으로 보입니다.");
            }

            // Speed 0 freezes the entire timeline while the dialogue runs.
            _rootPlayable.SetSpeed(0);
            //타임라인 대화는 '대화 시작-대화 끝-다시 타임라인 재생' 순서 이지만 3프레임 사이에 대화가 짧게 끝날 수 있기때문에 대화가 끝난 시간으로 타임라인 재생시간을 바꿔야 바르게 대화재생이 가능하다.
            _rootPlayable.SetTime(EndTime);
            DialogueManager.StartConversation(conversationId);
            DialogueManager.Instance.conversationEnded += OnDialogueEnd;
        }
    }
}

using System;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;

namespace TalviNex
{
    [Serializable]
    public class ConversationClip : PlayableAsset, ITimelineClipAsset
    {
        public ConversationBehaviour template = new ConversationBehaviour();
        [NonSerialized] public TimelineClip Clip;
        public ClipCaps clipCaps => ClipCaps.None;

        // 플레이어블 생성 함수. 정의하지 않으면 플레이어블 테이프가 지나갈 때 플레이어블이 만들어지지 않아 아무일도 일어나지 않음
        public override Playable CreatePlayable(PlayableGraph graph, GameObject owner)
        {
            // Clip is set in ConversationTrack.CreateTrackMixer; a clip asset used outside that
            // track leaves it null here.
            template.EndTime = Clip.end;

            // The template is copied into the playable, so EndTime must be written before Create.
            return ScriptPlayable<ConversationBehaviour>.Create(graph, template);
        }
    }
}

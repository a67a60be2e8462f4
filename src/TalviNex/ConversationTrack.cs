using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;

namespace TalviNex
{
    // 트랙 색 지정
    [TrackColor(0.7216981f, 0.860849f, 1f)]
    // 트랙에 추가할 테이프 지정. abstract 클래스를 오버라이딩했으므로 위 설정대로만 설정이 잘 된다면 인스펙터에서 바로 적용이 전부 가능하다.
    [TrackClipType(typeof(ConversationClip))]
    // 트랙 만들기
    // 명시적으로 PlayableAsset의 함수를 오버라이드 하지 않았는데도 인스펙터상에서 바로 적용되는 이유는 TrackAsset 클래스 내부에서 함수를 미리 정의해놨기 때문이다.
    // 커스텀을 원한다면 TrackAsset이 아닌 PlayableAsset을 바로 상속받도록 한다. 이 경우 함수를 미리 정의하는 절차를 누락하였으므로 Unity가 띄우는 경고에 대비할 필요성이 있다.
    public class ConversationTrack : TrackAsset
    {
        public override Playable CreateTrackMixer(PlayableGraph graph, GameObject go, int inputCount)
        {
            var timelineClips = GetClips();

            // 각 테이프의 등장/퇴장 시간을 빽빽히 접하던지, 서로 겹치지 않도록 유지하여야 하는 시퀀스의 성격을 이용하면,
            // 먼저 배치된 테이프 순서대로를 타임라인 준비 순서와 동일시 할 수 있다.
            // 이것은 테이프의 삽입 순서와 상관 없으니 에디터의 편집이 실시간으로 반영됨을 뜻한다.
            foreach (var timelineClip in timelineClips)
            {
                var clip = timelineClip.asset as ConversationClip;

                // Assets that are not ConversationClip are skipped.
                if (clip)
                {
                    // Each clip asset gets its TimelineClip here so CreatePlayable can read its
                    // end time.
                    clip.Clip = timelineClip;
                }
            }

            // 테이프는 TrackAsset에 자동으로 등록된다.
            // 작동 전 트랙에 추가된 테이프들을 최초로 확인할 수 있는 시점은 CreateTrackMixer 함수가 유일하다. 
            // 먼저 다 영실화한 뒤, Mixer라는 Playble로 트랙 전체가 합쳐진 Playable을 돌려줘서 Timeline이 이를 받도록 한다
            return base.CreateTrackMixer(graph, go, inputCount);
        }
    }
}

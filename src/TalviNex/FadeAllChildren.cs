/*
 * Action that fades the child sprites of the agent Transform through an extension method,
 * optionally limited to one tag. It ends right away, or, when WaitUntilFinish is set, it stays
 * running until Duration has elapsed.
 */
using DG.Tweening;
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using TalviNex;
using UnityEngine;

namespace TalviNex
{
    [Category("✫ TalviNex/DOTween")]
    [Description(
        "자식 SpriteRenderer들을 Fade 시킵니다.\nEndValue: EndValue가 0일 경우 투명도가 0, 1일경우 투명도가 1이 됩니다.\nDuration: Fade 애니메이션을 몇 초 동안 재생시킬지 선택합니다.\nFindTag: 값이 없을 경우 모든 Sprite 들을 대상으로 실행하고, 있을 경우 해당 태그와 일치하는 Sprite만 재생합니다."
    )]
    public class FadeAllChildren : ActionTask<Transform>
    {
        [SliderField(0, 1)]
        public BBParameter<float> EndValue;
        public BBParameter<float> Duration;
        public BBParameter<string> FindTag;

        public BBParameter<bool> WaitUntilFinish = false;

        protected override string info
        {
            get
            {
                // The label shows no tag when FindTag is both unset and undefined, or when its
                // value is empty.
                return (agent != null ? agent.name : "NULL")
                    + "의 자식 스프라이트들을 찾아 Fade 시킵니다. (검색 태그 = "
                    + (((FindTag.isNoneOrNull && !FindTag.isDefined) || FindTag.value == string.Empty) ? "없음" : FindTag.value)
                    + ")";
            }
        }

        protected override void OnExecute()
        {
            // Null is passed only when FindTag is both none/null and undefined; otherwise its
            // current value is passed as the filter.
            agent.FadeAllChildren(EndValue.value, Duration.value, FindTag.isNoneOrNull == false || FindTag.isDefined ? FindTag.value : null);

            if (WaitUntilFinish.value == false)
                EndAction();
        }

        protected override void OnUpdate()
        {
            // Completion is timed by the node's own elapsedTime against Duration, not by the
            // tween. With Duration 2, the node ends on the first update at or after 2 seconds.
            if (WaitUntilFinish.value && elapsedTime >= Duration.value)
            {
                EndAction();
            }
        }
    }
}

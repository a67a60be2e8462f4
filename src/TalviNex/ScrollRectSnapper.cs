/*
 * Scrolls the nearest parent ScrollRect vertically, just far enough to bring a target
 * RectTransform fully into view. Every measurement is taken from world-space corners and turned
 * into a distance from the content's bottom edge. That way the measurements line up with
 * verticalNormalizedPosition, where 0 is the bottom and 1 the top.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TalviNex
{
    public class ScrollRectSnapper : MonoBehaviour
    {
        [SerializeField] private RectTransform _target;
        private ScrollRect _scrollRect;

        private void Awake()
        {
            _scrollRect = GetComponentInParent<ScrollRect>();
            if (_scrollRect == null)
            {
                Debug.LogWarning($"해당 오브젝트 상위에 ScrollRect가 없습니다!", gameObject);
            }
        }

        public void Snap(bool immediateRebuild = false)
        {
            if (_scrollRect == null)
            {
                return;
            }

            // Without an assigned target, the component's own RectTransform is snapped.
            SnapInternal(_target != null ? _target : transform as RectTransform, immediateRebuild);
        }
        //NOTE: 스크롤 레이아웃 그룹을 쓰지 않고 행동하기 때문에 딜레이 갱신 없음
        private void SnapInternal(RectTransform target, bool immediateRebuild)
        {
            if (immediateRebuild)
            {
                // Forces pending layout to run so the corners read below reflect current sizes.
                Canvas.ForceUpdateCanvases();
            }
            
            //NOTE: 월드 좌표계로 변환된 스크롤뷰의 위치, 높이
            var viewportCorners = new Vector3[4];
            // GetWorldCorners fills bottom-left, top-left, top-right and bottom-right in that
            // order, so index 1 gives the top and index 0 the bottom.
            _scrollRect.viewport.GetWorldCorners(viewportCorners);
            
            float viewportTopCoord = viewportCorners[1].y;
            float viewportBottomCoord = viewportCorners[0].y;
            
            float viewportHeight = viewportTopCoord - viewportBottomCoord;
            
            //NOTE: 월드 좌표계로 변환된 타겟의 위치, 높이
            var targetCorners = new Vector3[4];
            target.GetWorldCorners(targetCorners);
            
            float targetTopCoord = targetCorners[1].y;
            float targetBottomCoord = targetCorners[0].y;
            float targetHeight = targetTopCoord - targetBottomCoord;
            
            //NOTE: 월드 좌표계로 변환된 콘텐츠의 위치, 높이
            var contentCorners = new Vector3[4];
            _scrollRect.content.GetWorldCorners(contentCorners);
            
            float contentTopCoord = contentCorners[1].y;
            float contentBottomCoord = contentCorners[0].y;
            float contentHeight = contentTopCoord - contentBottomCoord;

            float heightDiffBetweenContentAndTop = contentTopCoord - targetTopCoord;
            
            //NOTE: 스크롤 이동 가능 거리
            float scrollableHeight = contentHeight - viewportHeight;
            //NOTE: 타겟과 스크롤뷰 위쪽 햇갈리지 말기
            float targetTopFromContentBottom = contentHeight - heightDiffBetweenContentAndTop;
            
            //NOTE: 현재 내용물이 '위로' 올라간 정도
            float currentScroll = _scrollRect.verticalNormalizedPosition * scrollableHeight;
            //NOTE: 타겟이 이미 이미 찍힌 위치에 있어서 수정 필요 없는 경우는 무시
            float upperTargetCorners = currentScroll + viewportHeight;

            float lowerTargetCorners = currentScroll + targetHeight;
            // upperTargetCorners is the top of the visible window, measured from the content
            // bottom. For example, content 1000 and viewport 300 give a scrollable height of 700.
            // At position 0 the window spans 0 to 300, so a target top at 500 gives (0 + 500 -
            // 300) / 700, about 0.29. The window then spans 200 to 500, with the target's top on
            // the viewport's top.
            if (targetTopFromContentBottom > upperTargetCorners)
            {
                float newScroll = (currentScroll + targetTopFromContentBottom - upperTargetCorners) / scrollableHeight;
                _scrollRect.verticalNormalizedPosition = newScroll;
                return;
            }

            // When the target's bottom lies below the window's bottom, the new position reduces to
            // target bottom over scrollable height, which aligns the two bottoms. Otherwise
            // nothing moves.
            if (targetTopFromContentBottom < lowerTargetCorners)
            {
                float newScroll = (currentScroll + targetTopFromContentBottom - lowerTargetCorners) / scrollableHeight;
                _scrollRect.verticalNormalizedPosition = newScroll;
            }
        }
    }
}

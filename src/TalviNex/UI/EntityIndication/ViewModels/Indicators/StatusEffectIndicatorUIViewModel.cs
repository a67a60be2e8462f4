/*
 * Keeps one indicator object per status effect of a bound StatusEffectHandler. SetupHandler starts
 * an empty list and subscribes to the handler's apply, use, release and refresh events. Apply
 * instantiates an indicator under the container, release destroys the matching one, and use
 * updates its usage count. Apply, release and refresh all sort the list by duration, reorder the
 * container's children to match and raise OnStatusUpdated. ReleaseHandler unsubscribes and
 * destroys every indicator, and runs before rebinding and on destroy.
 */
using TriInspector;
using UnityEngine;
using static TalviNex.StatusEffect;
using System;
using System.Collections.Generic;
using TalviNex.UI.Core.UVMP;

namespace TalviNex.UI.EntityIndication.ViewModels.Indicators
{
    public class StatusEffectIndicatorUIViewModel : UIViewModel
    {
        /// <summary>
        /// Raised after each sort-and-reorder pass, that is after apply, release and refresh, but
        /// not after use.
        /// </summary>
        public event Action OnStatusUpdated;

        public StatusEffectHandler StatusEffectHandler { get; private set; }
        [field: SerializeField] public StatusEffectIndicator IndicatorPrefab { get; private set; }
        [field: Required][field: SerializeField] public Transform IndicatorContainer { get; private set; }

        /// <summary>
        /// Null until a handler is bound and again after release; HasIndicators treats null as
        /// empty.
        /// </summary>
        public List<StatusEffectIndicator> Indicators { get; private set; }
        public bool HasIndicators => (Indicators?.Count ?? 0) > 0;

        protected override void BindViews() { }
        protected override void UnbindViews() { }

        internal void SetupHandler(StatusEffectHandler handler)
        {
            // Releasing first destroys the old handler's indicators; a null handler then leaves
            // Indicators null.
            if (StatusEffectHandler)
            {
                ReleaseHandler();
            }
            StatusEffectHandler = handler;
            if (!StatusEffectHandler)
            {
                return;
            }

            Indicators = new List<StatusEffectIndicator>();

            StatusEffectHandler.OnApply += StatusEffectHandler_Apply;
            StatusEffectHandler.OnUse += StatusEffectHandler_Use;
            StatusEffectHandler.OnRelease += StatusEffectHandler_Release;
            StatusEffectHandler.OnRefresh += StatusEffectHandler_Refresh;
        }

        // 상태효과 적용 — 인디케이터 추가 후 갱신
        void StatusEffectHandler_Apply(TalviNex.StatusEffect effect)
        {
            // worldPositionStays false keeps the prefab's local layout under the container.
            var newIndicator = Instantiate(IndicatorPrefab, parent:IndicatorContainer, worldPositionStays:false);
            newIndicator.Initialize(effect);

            Indicators.Add(newIndicator);

            StatusEffectHandler_Refresh();
        }

        // 상태효과 해제 — 해당 인디케이터 제거 후 갱신
        void StatusEffectHandler_Release(TalviNex.StatusEffect effect)
        {
            // Matched with == on the effect; an effect without an indicator is ignored and no
            // refresh runs.
            var indexInIndicatorList = Indicators.FindIndex(x => x.StatusEffect == effect);

            if (indexInIndicatorList == -1)
            {
                return;
            }

            // Destroy takes effect at frame end, but the list entry is removed now so the
            // following sort no longer sees it.
            Destroy(Indicators[indexInIndicatorList].gameObject);
            Indicators.RemoveAt(indexInIndicatorList);

            StatusEffectHandler_Refresh();
        }

        // 상태효과 사용 — 해당 인디케이터의 사용 횟수 텍스트 갱신
        void StatusEffectHandler_Use(TalviNex.StatusEffect effect)
        {
            var indexInIndicatorList = Indicators.FindIndex(x => x.StatusEffect == effect);

            if (indexInIndicatorList == -1)
            {
                return;
            }

            // Only the count text changes, so there is no reorder and no OnStatusUpdated.
            Indicators[indexInIndicatorList].UpdateUsageCount();
        }

        // 상태효과 인디케이터 갱신 — 인디케이터들을 지속시간 순으로 정렬 후 갱신된 순서대로 배치
        void StatusEffectHandler_Refresh()
        {
            // Duration -1 counts as infinite and goes first, then finite durations in descending
            // order: 5, -1, 12 becomes -1, 12, 5. List.Sort is unstable, so equal durations may
            // swap order.
            Indicators.Sort((a, b) =>
            {
                float aDuration = a.StatusEffect.Duration;
                float bDuration = b.StatusEffect.Duration;

                // 지속시간이 모두 무한한 경우 정렬하지 않음
                if (aDuration == -1 && bDuration == -1)
                {
                    return 0;
                }

                if (aDuration == -1)
                {
                    return -1;
                }
                if (bDuration == -1)
                {
                    return 1;
                }

                // b가 더 많으면 b를 앞으로 보내야 하니까 부호 반대 반환
                return Math.Sign(b.StatusEffect.Duration - a.StatusEffect.Duration);
            });

            // Detaching all and reattaching in list order makes the container's child order match
            // the sorted list, since SetParent appends each as the last child.
            foreach (var i in Indicators)
            {
                i.transform.SetParent(null, false);
            }
            foreach (var i in Indicators)
            {
                i.transform.SetParent(IndicatorContainer, false);
            }

            OnStatusUpdated?.Invoke();
        }

        void OnDestroy()
        {
            ReleaseHandler();
        }

        internal void ReleaseHandler()
        {
            if (StatusEffectHandler)
            {
                StatusEffectHandler.OnApply -= StatusEffectHandler_Apply;
                StatusEffectHandler.OnUse -= StatusEffectHandler_Use;
                StatusEffectHandler.OnRelease -= StatusEffectHandler_Release;
                StatusEffectHandler.OnRefresh -= StatusEffectHandler_Refresh;
            }
            StatusEffectHandler = null;

            // Null when no handler was ever bound.
            if (Indicators != null)
            {
                foreach (var i in Indicators)
                {
                    // The Unity null check skips indicators already destroyed elsewhere.
                    if (i)
                    {
                        Destroy(i.gameObject);
                    }
                }
            }
            Indicators = null;
        }
    }
}

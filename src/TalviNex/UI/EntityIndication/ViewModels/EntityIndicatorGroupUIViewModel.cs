using System;
using System.Collections.Generic;
using UnityEngine;
using TalviNex.UI.Core.UVMP;
using TalviNex.UI.EntityIndication.Views;

namespace TalviNex.UI.EntityIndication.ViewModels
{
    /// <summary>
    /// 엔티티들의 인디케이터의 표시 여부를 계산하는 클래스입니다.
    /// 비슷한 엔티티의 표시 여부를 함께 관리하기 위해 사용합니다.
    /// </summary>
    public class EntityIndicatorGroupUIViewModel : UIViewModel
    {
        /// <summary>
        /// 현재 표시중인 인디케이터 ViewModel을 반환합니다.
        /// </summary>
        public EntityIndicatorUIViewModel DisplayingIndicator { get; private set; }

        /// <summary>
        /// 표시 조건이 갱신되었음을 알림니다.
        /// </summary>
        internal static event Action _onRefreshAllIndicatorGroups;

        [field: SerializeField]
        public List<EntityIndicatorUIViewModel> Indicators { get; private set; } = new();

        public List<EntityIndicatorUIViewModel> ActiveIndicators { get; private set; } = new();

#if UNITY_EDITOR
        private void OnValidate()
        {
            // 런타임에서만 작동
            if (Indicators == null || Indicators.Count == 0 || !Application.isPlaying)
                return;

            int priority = Indicators.Count;
            foreach (var indicator in Indicators)
            {
                if (!indicator)
                {
                    priority--;
                    continue;
                }

                indicator.Priority = priority--;
            }

            UpdateActiveIndicatorsVisibility();
        }
#endif

        protected override void BindViews()
        {
            _onRefreshAllIndicatorGroups += UpdateIndicatorsVisibility;
        }

        protected override void UnbindViews()
        {
            _onRefreshAllIndicatorGroups -= UpdateIndicatorsVisibility;
        }

        private void Awake()
        {
            int priority = Indicators.Count;

            foreach (EntityIndicatorUIViewModel indicator in Indicators)
            {
                if (!indicator)
                {
                    priority--;
                    continue;
                }

                indicator.OnVisibilityConditionChanged += Indicator_RuleConditionChanged;
                indicator.SetupGroupView(this, priority--);
            }

            HideAll();

            // Indicators enabled before this Awake skipped their enable step; it runs now.
            foreach (EntityIndicatorUIViewModel indicator in Indicators)
                if (indicator && indicator.isActiveAndEnabled)
                    indicator.OnEnableInternal();
        }

        /// <summary>
        /// 씬 내의 모든 엔티티 인디케이터 그룹의 표시 상태를 갱신합니다.
        /// </summary>
        [LuaMethod(null, "씬 내의 모든 엔티티 인디케이터 그룹의 표시 상태를 갱신합니다.")]
        public static void RefreshAllIndicatorGroups()
        {
            _onRefreshAllIndicatorGroups?.Invoke();
        }

        private void Indicator_RuleConditionChanged(EntityIndicatorUIViewModel sender)
        {
            if (sender.ShouldVisible())
                ShowIndicator(sender, false);
            else
                HideIndicator(sender);
        }

        public void ShowIndicator(EntityIndicatorUIViewModel target, bool ignorePriority = false)
        {
            if (!target || !target.ShouldVisible())
                return;

            if (!ActiveIndicators.Contains(target))
                ActiveIndicators.Add(target);
            if (ignorePriority)
                UpdateActiveIndicatorsVisibility(target);
            else
                UpdateActiveIndicatorsVisibility();
        }

        public void HideIndicator(EntityIndicatorUIViewModel target)
        {
            if (!target)
                return;

            // 켜져 있는 경우, 목록에서 제거하고 다시 계산
            if (ActiveIndicators.Contains(target))
                ActiveIndicators.Remove(target);

            UpdateActiveIndicatorsVisibility();
        }

        public void HideAll()
        {
            ActiveIndicators.Clear();
            DisplayingIndicator = null;

            foreach (EntityIndicatorUIViewModel indicator in Indicators)
                if (indicator)
                    indicator.View.Hide();
        }

        private void UpdateIndicatorsVisibility()
        {
            foreach (EntityIndicatorUIViewModel indicator in Indicators)
                if (indicator)
                    Indicator_RuleConditionChanged(indicator);
        }

        /// <summary>
        /// 인디케이터 표시 정보를 갱신합니다.
        /// </summary>
        private void UpdateActiveIndicatorsVisibility(EntityIndicatorUIViewModel reservingIndicatorUIViewModel = null)
        {
            EntityIndicatorUIViewModel indicatorToShow = reservingIndicatorUIViewModel;

            // 실행 중이지 않은 Active Indicator를 정리합니다.
            for (int i = ActiveIndicators.Count - 1; i >= 0; i--)
            {
                if (!ActiveIndicators[i].ShouldVisible())
                    ActiveIndicators.RemoveAt(i);
            }

            // 예약된 인디케이터가 없고 활성화 활성화된 인디케이터가 있다면 표시할 인디케이터를 선정합니다.
            if (!indicatorToShow && ActiveIndicators.Count > 0)
            {
                foreach (EntityIndicatorUIViewModel indicator in ActiveIndicators)
                {
                    if (indicator && indicator.ShouldVisible() && (!indicatorToShow ||
                                                                   indicatorToShow.Priority < indicator.Priority))
                        indicatorToShow = indicator;
                }
            }

            if (DisplayingIndicator != indicatorToShow)
            {
                if (DisplayingIndicator)
                    DisplayingIndicator.View.Hide();

                if (indicatorToShow)
                    indicatorToShow.View.Show();

                DisplayingIndicator = indicatorToShow;
            }
        }

        private void OnDestroy()
        {
            foreach (var indicatorUIViewModel in Indicators)
            {
                if (!indicatorUIViewModel)
                    continue;
                indicatorUIViewModel.OnVisibilityConditionChanged -= Indicator_RuleConditionChanged;
                indicatorUIViewModel.ReleaseGroupView();
            }

            Indicators.Clear();
        }
    }
}

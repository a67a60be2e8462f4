using System;
using System.Collections.Generic;
using System.Linq;
using TalviNex.UI.Core.UVMP;
using TalviNex.UI.EntityIndication.Views;
using UnityEngine;
using TalviNex.UI.EntityIndication.ViewModels.Rules;

namespace TalviNex.UI.EntityIndication.ViewModels
{
    /// <summary>
    /// 엔티티가 상호작용 가능함을 나타내는 UI의 일부입니다.
    /// 일반적으로 조작을 수행할 수 있는 엔티티에서 활용됩니다.
    /// 
    /// 인디케이터가 표시되기 위해서는 인디케이터 그룹의 조건을 만족해야 합니다.
    /// </summary>
    [RequireComponent(typeof(EntityIndicatorUIView))]
    public class EntityIndicatorUIViewModel : UIViewModel<EntityIndicatorUIView>
    {
        /// <summary>
        /// Null until a group's Awake calls SetupGroupView, and again after ReleaseGroupView.
        /// </summary>
        public EntityIndicatorGroupUIViewModel GroupViewModel { get; private set; }
        /// <summary>
        /// Higher wins. The group assigns Count down to 1 in list order, so the first entry ranks
        /// highest.
        /// </summary>
        public int Priority { get; internal set; }

        /// <summary>
        /// SerializeReference lets the list hold different rule subclasses, each with its own
        /// serialized fields.
        /// </summary>
        [SerializeReference]
        public List<EntityIndicationRule> Rules = new()
        {
            new PauseIndicationRule(),
            new HUDVisibilityIndicationRule()
        };

        /// <summary>
        /// true의 경우, Rule의 조건 중 하나라도 만족하면 표시합니다.
        /// false의 경우, Rule의 조건을 모두 만족해야 표시합니다.
        /// </summary>
        public bool CheckAnyRulesQualified;

        public EntityIndicatorUIView View => _view;

        public event Action<EntityIndicatorUIViewModel> OnVisibilityConditionChanged;

        protected override void BindViews()
        {
            // Also bound to the view's enable/disable, so toggling the view object runs the same
            // path as toggling this component.
            _view.BindEvents(OnEnableInternal, OnDisableInternal, View_OnShow, View_OnHide);
        }

        protected override void UnbindViews()
        {
            _view.UnbindEvents(OnEnableInternal, OnDisableInternal, View_OnShow, View_OnHide);
        }

        private void View_OnShow()
        {
            foreach (EntityIndicationRule rule in Rules)
                rule?.OnIndicatorShow();
        }

        private void View_OnHide()
        {
            foreach (EntityIndicationRule rule in Rules)
                rule?.OnIndicatorHide();
        }

        /// <summary>
        /// Sealed so the base enable logic and the group notification are always run.
        /// </summary>
        protected sealed override void OnEnable()
        {
            base.OnEnable();
            OnEnableInternal();
        }

        protected sealed override void OnDisable()
        {
            base.OnDisable();
            OnDisableInternal();
        }

        internal void OnEnableInternal()
        {
            // Before the group's Awake runs, enabling skips this step; the group's Awake runs it
            // for the indicators already enabled.
            if (!GroupViewModel)
                return;

            foreach (EntityIndicationRule rule in Rules)
                rule?.OnIndicatorEnabled();

            GroupViewModel.ShowIndicator(this, false);
        }

        private void OnDisableInternal()
        {
            // 비활성화에 의해 OnDisable이 호출될 수 있으므로 비활성화 처리는 추가적으로 수행
            if (!GroupViewModel)
                return;

            foreach (EntityIndicationRule rule in Rules)
                rule?.OnIndicatorDisabled();

            // The group drops this indicator from its active list and reselects which one to
            // display.
            GroupViewModel.HideIndicator(this);
        }

        /// <summary>
        /// 표시 조건을 만족하는 경우, 인디케이터를 표시합니다.
        /// </summary>
        /// <param name="ignorePriority">우선순위 상관없이 표시할 지 여부</param>
        public void Show(bool ignorePriority = false)
        {
            if (!GroupViewModel)
                return;

            GroupViewModel.ShowIndicator(this, ignorePriority);
        }

        /// <summary>
        /// 인디케이터를 숨깁니다.
        /// </summary>
        public void Hide()
        {
            if (!GroupViewModel)
                return;

            GroupViewModel.HideIndicator(this);
        }

        public void SetupGroupView(EntityIndicatorGroupUIViewModel group, int priority)
        {
            GroupViewModel = group;
            Priority = priority;

            foreach (EntityIndicationRule rule in Rules)
                rule?.Initialize(this);
        }

        private void OnDestroy()
        {
            ReleaseGroupView();
        }

        internal void ReleaseGroupView()
        {
            GroupViewModel = null;
            // Reset to 0 so a released indicator ranks below every grouped one.
            Priority = 0;

            foreach (var rule in Rules)
                rule?.Dispose();
        }

        public bool ShouldVisible()
        {
            // Uses activeSelf, not activeInHierarchy, so an inactive parent does not hide the
            // marker by itself.
            if (!gameObject.activeSelf)
                return false;

            // An empty rule list always qualifies.
            if (Rules.Count == 0)
                return true;

            // A null rule counts as qualified in both modes, so an empty slot in All mode never
            // blocks display.
            return CheckAnyRulesQualified
                ? Rules.Any(rule => rule?.IsQualified() != false)
                : Rules.All(rule => rule?.IsQualified() != false);
        }

        /// <summary>
        /// 엔티티의 표시 조건이 갱신되었음을 알립니다.
        /// </summary>
        public void RequestUpdateVisibility()
        {
            OnVisibilityConditionChanged?.Invoke(this);
        }
    }
}

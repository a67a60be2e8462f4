using System;
using System.Collections;
using UnityEngine;

namespace TalviNex.UI.EntityIndication.ViewModels
{
    /// <summary>
    /// 인디케이터의 표시 여부를 결정하는 로직을 캡슐화한 규칙의 기반 클래스입니다.
    /// </summary>
    [Serializable]
    public abstract class EntityIndicationRule : IDisposable
    {
        /// <summary>
        /// Not serialized, so the link to the indicator exists only between Initialize and Dispose.
        /// </summary>
        [NonSerialized]
        private EntityIndicatorUIViewModel _indicator;

        /// <summary>
        /// 현재 상황에서 인디케이터를 표시해야 하는지 여부를 반환합니다.
        /// </summary>
        /// <returns>인디케이터를 표시해야 하면 true, 아니면 false</returns>
        public abstract bool IsQualified();

        /// <summary>
        /// Called after the indicator reference is set, so overrides may already start coroutines
        /// or request updates.
        /// </summary>
        protected virtual void OnInitialize(EntityIndicatorUIViewModel indicator)
        {
        }

        protected virtual void OnDispose()
        {
        }

        public virtual void OnIndicatorEnabled()
        {
        }

        public virtual void OnIndicatorDisabled()
        {
        }

        public virtual void OnIndicatorShow()
        {
        }

        public virtual void OnIndicatorHide()
        {
        }

        /// <summary>
        /// Called from SetupGroupView, which the group runs in its Awake.
        /// </summary>
        public void Initialize(EntityIndicatorUIViewModel indicator)
        {
            _indicator = indicator;
            OnInitialize(indicator);
        }

        public void Dispose()
        {
            // OnDispose runs while the indicator is still attached, so overrides can still stop
            // coroutines.
            OnDispose();
            _indicator = null;
        }

        /// <summary>
        /// 인디케이터로부터 코루틴을 연결해 시작합니다.
        /// </summary>
        protected Coroutine StartCoroutine(IEnumerator coroutineMethod)
        {
            // Returns null when not initialized or the indicator was destroyed; callers must
            // handle null.
            if (!_indicator)
                return null;
            return _indicator.StartCoroutine(coroutineMethod);
        }

        /// <summary>
        /// 해당 코루틴을 중단합니다.
        /// </summary>
        protected void StopCoroutine(Coroutine coroutine)
        {
            if (!_indicator)
                return;
            _indicator.StopCoroutine(coroutine);
        }

        /// <summary>
        /// 인디케이터 표시 갱신을 요청합니다.
        /// 표시 조건이 만족하면 인디케이터를 표시합니다.
        /// </summary>
        /// <param name="ignorePriority">우선순위를 무시하고 강제로 표시할지 여부</param>
        protected void RequestShow(bool ignorePriority = false)
        {
            // Does nothing until the indicator joins a group.
            if (!_indicator || !_indicator.GroupViewModel)
                return;

            _indicator.Show(ignorePriority);
        }

        /// <summary>
        /// 인디케이터 숨김을 요청합니다.
        /// </summary>
        protected void RequestHide()
        {
            if (!_indicator || !_indicator.GroupViewModel)
                return;

            _indicator.Hide();
        }

        /// <summary>
        /// 인디케이터 표시 갱신을 요청합니다.
        /// 표시 조건이 만족하면 인디케이터를 표시합니다.
        /// </summary>
        protected void RequestUpdateVisibility()
        {
            if (!_indicator)
                return;
            // Unlike RequestShow and RequestHide, this needs no group; the event simply has no
            // group listener until one subscribes.
            _indicator.RequestUpdateVisibility();
        }
    }
}

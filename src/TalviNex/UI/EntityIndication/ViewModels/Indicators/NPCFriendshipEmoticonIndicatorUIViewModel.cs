using System;
using TalviNex.Core.ContentDatabase;
using TalviNex.Friendship;
using TalviNex.UI.Core.UVMP;
using UnityEngine;

namespace TalviNex.UI.EntityIndication.ViewModels.Indicators
{
    /// <summary>
    /// NPC의 감정 표현 이모티콘 UI를 처리한다.
    /// </summary>
    public class NPCFriendshipEmoticonIndicatorUIViewModel : UIViewModel
    {
        /// <summary>
        /// 이모티콘이 화면에 표시되는 기간
        /// </summary>
        private const float ACTIVATE_DURATION = 2.5f;
        
        /// <summary>
        /// 이모티콘 애니메이션 재생하는 애니메이터
        /// </summary>
        [SerializeField] 
        private Animator _emoticonAnimator;

        /// <summary>
        /// 이모티콘이 활성화된(애니메이션이 플레이된) 후 경과한 시간
        /// </summary>
        private float _activatedTime;

        /// <summary>
        /// 호감도 등급 테이블
        /// </summary>
        private NPCFriendshipEmoticonDataTable _dataTable;
        
        /// <summary>
        /// 활성화되어 있는지 여부
        /// </summary>
        public bool IsActivated { get; private set; }

        /// <summary>
        /// 활성화 상태가 변경되었을 때 실행될 이벤트
        /// </summary>
        public event Action<bool> OnActivateStateChanged;
        
        /// <summary>
        /// 초기화
        /// </summary>
        public void Initialize()
        {
            // Must be called before Activate, which reads _dataTable without a null check.
            _dataTable = ContentDatabaseHandler.GetTable<NPCFriendshipEmoticonDataTable>();
        }

        /// <summary>
        /// 이모티콘을 호감도 점수에 따라 활성화
        /// </summary>
        /// <param name="pointDelta">호감도 변화량</param>
        public void Activate(int pointDelta)
        {
            // A change that maps to FriendshipGrade.None shows no emoticon and leaves the current
            // state as it is.
            var grade = _dataTable.EvaluateGrade(pointDelta);
            
            if (grade == FriendshipGrade.None)
            {
                return;
            }
            
            IsActivated = true;
            // Raised on every activation, even if the emoticon was already active.
            OnActivateStateChanged?.Invoke(true);

            // Restarts the 2.5 s window, so repeated actions keep the emoticon up longer.
            _activatedTime = 0.000f;
            // The animator state name must match the grade name; the clip restarts at layer 0 from
            // the beginning.
            _emoticonAnimator.Play(grade.ToString(), 0, 0.000f);
        }
        
        /// <summary>
        /// ViewModel의 업데이트. 호감도 상승 표현을 종료하는 시점을 체크한다.
        /// </summary>
        public void Update()
        {
            if (!IsActivated)
            {
                return;
            }
            
            // Uses scaled time, so the window does not run down while timeScale is 0.
            _activatedTime += UnityEngine.Time.deltaTime;
            
            if (_activatedTime >= ACTIVATE_DURATION)
            {
                IsActivated = false;
                OnActivateStateChanged?.Invoke(false);
            }
        }
        
        protected override void BindViews()
        {
        }

        protected override void UnbindViews()
        {
        }
    }
}

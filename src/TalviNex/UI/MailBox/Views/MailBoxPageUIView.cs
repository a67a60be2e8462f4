/*
 * Top-level mailbox page that opens and closes its list and detail sub-pages together with the
 * game state around them. On open it switches the input map, hides the HUD, shows the list with
 * the details closed, asks the list to refresh and pauses for UI. On close it reverses these steps
 * and redraws the mailbox prop.
 */
using NaughtyAttributes;
using TalviNex.MailSystem;
using TalviNex.UI.Core.UVMP.Components;
using UnityEngine;

namespace TalviNex.UI.MailBox.Views
{
    public class MailBoxPageUIView : PageUIView
    {
        [SerializeField, Label("메일 목록 페이지")] private MailListPageUIView _listPageView;
        [SerializeField, Label("메일 내용 페이지")] private MailDetailsPageUIView _detailsPageView;

        /// <summary>
        /// Static copy of the inspector flag, so other code can read it without a reference to this
        /// page.
        /// </summary>
        public static bool MaintainListForFollowContext = false;
        [SerializeField, Label("[실험 설정] 사용자 컨텍스트 유지")]
        private bool _maintainListForFollowContext = false;

        /// <summary>
        /// Each frame copies the serialized value into the static flag; the copy only runs one way,
        /// so setting the static elsewhere is overwritten on the next frame.
        /// </summary>
        private void Update()
        {
            if (_maintainListForFollowContext != MaintainListForFollowContext)
                MaintainListForFollowContext = _maintainListForFollowContext;
        }

        protected override void OnOpen()
        {
            // 입력 설정
            GameInputManager.SwitchCurrentActionMapWithBinding("UI.MailBox", true);
            // HUD 숨기기
            HUDVisibilityController.Hide();

            _listPageView.Open();
            _detailsPageView.Close();

            _listPageView._mailListView.RequestRefresh();

            PauseController.Pause(PauseType.UI, new PauseResumeExecuteInfo(this, null));
        }

        protected override void OnClose()
        {
            // 입력 설정
            GameInputManager.SwitchCurrentActionMapToPreviousActionMap();
            // HUD 보이기
            HUDVisibilityController.Show();

            _listPageView.Close();
            _detailsPageView.Close();

            // Resumes the same UI pause kind that OnOpen requested, passing this page as the
            // source again.
            PauseController.Resume(PauseType.UI, new PauseResumeExecuteInfo(this, null));

            // 메일함 Prop에 새로운 메일이 있는지 표시
            if (MailSystem.MailBox.Instance)
                MailSystem.MailBox.Instance.RefreshVisual();
        }
    }
}

/*
 * Opens a consolidated UI page chosen by enum ID. The action first checks that the page's
 * controller is unlocked, then optionally sets the encyclopedia's latest page, then records the
 * page key as ConsolidateUIManager.CurrentUI. Finally it tells the input forwarding observer to
 * open the consolidated UI with a delay and to close the info HUD entry. A locked page logs an
 * error but still ends as success, with none of those steps run.
 */
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using UnityEngine;
using UnityEngine.Serialization;
using static TalviNex.ConsolidateUIManager;

namespace TalviNex.NodeCanvas
{
    [Category("✫ TalviNex/Utility")]
    [Description("해당하는 ID의 통합 UI를 엽니다.")]
    public class OpenConsolidateUI : global::NodeCanvas.Framework.ActionTask
    {
        public global::NodeCanvas.Framework.BBParameter<ConsolidateUIID> ConsolidateUIID;
        
        // 도감 관련
        bool _isEncyclopedia => ConsolidateUIID.value == global::TalviNex.ConsolidateUIManager.ConsolidateUIID.Encyclopedia;
        
        [ShowIf(nameof(_isEncyclopedia), 1)]
        public global::NodeCanvas.Framework.BBParameter<EncyclopediaInfo> EncyclopediaInfo;
        
        protected override string info
        {
            get
            {
                return $"통합 UI {ConsolidateUIID} 페이지로 열기";
            }
        }

        protected override void OnExecute()
        {
            // The enum member's name string is the single key used both for the controller lookup
            // and for CurrentUI.
            var uiKey = ConsolidateUIID.value.ToString();

            // 아직 UI가 해금되지 않았다면 (업데이트는 해주고) 중지함.
            if (ConsolidateUIManager.GetIConsolidateUIController(uiKey).IsUnlocked == false)
            {
                Debug.LogError($"[ConsolidateUIInputController] {uiKey}에 해당하는 UI가 해금되지 않았습니다.");
                EndAction(true);
                return;
            }
            
            // 이 작업을 제일 먼저하지 않으면, 통합 UI(도감)가 닫힐 때 플레이어가 멈춰있을 것
            if(_isEncyclopedia && EncyclopediaInfo.value != null)
                Encyclopedia.SetLatestPage(EncyclopediaInfo.value);
            
            // CurrentUI is set only after the unlock check passes, so a locked page never becomes
            // current.
            ConsolidateUIManager.CurrentUI = uiKey;
            
            // Input Forwarding Notify
            UIInputControlForwardingObserver.NotifyDelayOpen("DefaultUI/ConsolidateUI");
            UIInputControlForwardingObserver.NotifyClose("HUD/ConsolidateInfoHUB");
            
            EndAction(true);
        }
    }
}

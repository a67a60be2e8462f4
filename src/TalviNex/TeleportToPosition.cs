/*
 * Moves the agent, or the player when UsePlayer is set, to a destination within the current scene
 * through PositionTransistor. An assigned catalog supplies the position; otherwise the destination
 * name itself is passed on. A failed catalog lookup ends the action as failed. The action
 * otherwise ends right after the transition starts, or, with WaitForFinish, in the
 * after-transition callback, which also shows the HUD again when the effect hid it.
 */
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using TalviNex.Core.SceneTransistor;
using TalviNex.NodeCanvas;
using UnityEngine;

namespace TalviNex
{
    [Category("✫ TalviNex/Utility")]
    [Description("특정 위치로 텔레포트합니다.\n" +
                 "UsePlayer: 플레이어를 대상으로 합니다.\n" +
                 "TeleportLocationCatalog: 위치 정보를 추가로 가져올 수 있는 카탈로그 에셋입니다.\n" +
                 "DestinationName: 위치할 오브젝트의 이름입니다.\n 이동하는 씬에 존재하는 것이여야합니다.\n" +
                 "UseTransitionEffect: 텔레포트 시 화면 페이드 효과를 사용합니다.\n" +
                 "WaitForFinish: 텔레포트가 완료될 때까지 이 액션을 대기시킵니다.")]
    public class TeleportToPosition : ActionTask<Transform>
    {
        public BBParameter<bool> UsePlayer;
        public BBParameter<SceneTeleportLocationCatalog> TeleportLocationCatalog;
        public BBParameter<string> DestinationName;
        public BBParameter<bool> WaitForFinish = true;
        public BBParameter<bool> UseTransitionEffect;

        protected override string info
        {
            get
            {
                string targetName = "NULL";
                // UsePlayer is checked for None first, so the summary still builds when the
                // parameter is unbound.
                if (!UsePlayer.isNoneOrNull && UsePlayer.value)
                {
                    targetName = "플레이어";
                }
                else if (agent != null)
                {
                    targetName = agent.name;
                }
                string destinationValue = DestinationName.ShowMostUsefulBBParameterInfo();
                if (TeleportLocationCatalog == null || TeleportLocationCatalog.isNoneOrNull)
                {
                    return $"{targetName}을(를) {destinationValue}으로 순간이동합니다.";
                }
                else
                {
                    string tpName = TeleportLocationCatalog.value.name;
                    // The catalog asset name must contain an underscore and is cut at the last
                    // one, so "Town_Catalog" becomes "Town"; without one, Substring gets -1 and
                    // throws.
                    tpName = tpName.Substring(0, tpName.LastIndexOf('_'));
                    return $"{targetName}을(를) {tpName}의 {destinationValue}으로 순간이동합니다.";
                }
            }
        }
        
        protected override void OnExecute()
        {
            var target = UsePlayer.value ? PlayerCharacterFinder.GameObject : agent.gameObject;
            string destinationName = DestinationName.value;
            var waitForFinish = WaitForFinish.value;
            var useTransitionEffect = UseTransitionEffect.value;
            PositionTransistorData data = null;
            if (!TeleportLocationCatalog.isNoneOrNull)
            {
                SceneTeleportLocationCatalog tpCatalog = TeleportLocationCatalog.value;
                // A catalog entry takes priority over the destination name. A miss logs an error
                // and ends the action as failed before any transition starts.
                if (tpCatalog.TryGetLocation(destinationName, out Vector3 location))
                {
                    data = new PositionTransistorData(target, location, true);
                }
                else
                {
                    Debug.LogError($"[TeleportToPosition] 텔레포트 카탈로그 에셋에서 '{destinationName}'을 찾지 못했습니다.", tpCatalog);
                    EndAction(false);
                    return;
                }
            }

            // This is reached only when no catalog is assigned.
            data ??= new PositionTransistorData(target, destinationName, true);

            // The HUD is hidden only when waiting, because only then is the callback set that
            // shows it again.
            if (waitForFinish && useTransitionEffect)
            {
                // 텔레포트 중 HUD 숨기기
                HUDVisibilityController.Hide(HUDType.All);
            }
            GameplayIngredients.Manager.Get<PositionTransistor>()
                .StartTransition(data.Configure(config =>
                {
                    if (waitForFinish)
                    {
                        // The callback is set only when waiting, which keeps it from ending the
                        // action a second time after the end below.
                        config.OnAfterTransition = EndActionAtAfterTeleportation;
                    }
                    config.UseTransitionEffect = useTransitionEffect;
                }), out _);
            
            // Without waiting, the action succeeds as soon as the transition has started, whatever
            // happens to that transition later.
            if (!waitForFinish)
            {
                EndAction(true);
            }
        }

        private void EndActionAtAfterTeleportation()
        {
            // UseTransitionEffect is read again at callback time, not taken from the value
            // captured at start.
            if (UseTransitionEffect.value)
            {
                HUDVisibilityController.Show(HUDType.All); 
            }
            EndAction(true);
        }
    }
}

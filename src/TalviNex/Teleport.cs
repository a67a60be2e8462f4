/*
 * Moves the agent, or the player when UsePlayer is set, to a named destination. Inside the
 * target's current scene it uses PositionTransistor; for another scene it uses
 * GameLevelTransistor. A location catalog, when assigned, supplies the position; otherwise the
 * destination name itself is passed on. The action ends right after the transition starts, or,
 * with WaitForFinish, in the after-transition callback, which also shows the HUD again when a
 * transition effect was used.
 */
using System;
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using TalviNex.Core.SceneTransistor;
using TalviNex.NodeCanvas;
using UnityEngine;

namespace TalviNex
{
    [Category("✫ TalviNex/Utility")]
    [Description("특정 씬으로 텔레포트합니다.\n" +
                 "UsePlayer: 플레이어를 대상으로 합니다.\n" +
                 "GameLevel: 불러올 게임 레벨입니다. 없어도 됩니다.\n" +
                 "SceneName: 위치시킬 씬입니다.\n" +
                 "TeleportLocationCatalog: 위치 정보를 추가로 가져올 수 있는 카탈로그 에셋입니다.\n" +
                 "DestinationName: 위치할 오브젝트의 이름입니다.\n 이동하는 씬에 존재하는 것이여야합니다.\n" +
                 "UseTransitionEffect: 텔레포트 시 화면 페이드 효과를 사용합니다.\n" +
                 "WaitForFinish: 텔레포트가 완료될 때까지 이 액션을 대기시킵니다.")]
    public class Teleport : ActionTask<Transform>
    {
        public BBParameter<bool> UsePlayer;
        public BBParameter<GameLevel> GameLevel;
        public BBParameter<string> SceneName;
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
                    string sceneValue = SceneName.isNoneOrNull ? string.Empty : SceneName.ShowMostUsefulBBParameterInfo() + "의 ";
                    return $"{targetName}을(를) {sceneValue}{destinationValue}으로 순간이동합니다.";
                }
                else
                {
                    string sceneValue = SceneName.isNoneOrNull ? string.Empty : SceneName.ShowMostUsefulBBParameterInfo() + "로 이동한 후, ";
                    // The catalog asset name must contain an underscore and is cut at the last
                    // one, so "Town_Catalog" becomes "Town"; without one, LastIndexOf gives -1 and
                    // Substring throws.
                    string tpName = TeleportLocationCatalog.value.name;
                    tpName = tpName.Substring(0, tpName.LastIndexOf('_'));
                    return $"{sceneValue}{targetName}을(를) {tpName}의 {destinationValue}으로 순간이동합니다.";
                }
            }
        }
        
        protected override void OnExecute()
        {
            GameObject target = UsePlayer.value ? PlayerCharacterFinder.GameObject : agent.gameObject;
            string destinationName = DestinationName.value;
            bool withWaitFinish = WaitForFinish.value;
            bool useTransitionEffect = UseTransitionEffect.value;
            // With no scene set, or one equal to the target's current scene name, the move stays
            // inside that scene; any other scene name starts a level transition.
            if (SceneName.isNoneOrNull || SceneName.value == target.scene.name)
            {
                if (TeleportToPositionInternal(destinationName, target, withWaitFinish, useTransitionEffect))
                    return;
            }
            else
            {
                if (TeleportToGameLevelInternal(target, destinationName, withWaitFinish, useTransitionEffect))
                    return;
            }
            // The helpers return true only after a failed catalog lookup has already ended the
            // action. With WaitForFinish the action keeps running until
            // EndActionAtAfterTeleportation ends it.
            if (!withWaitFinish)
            {
                EndAction(true);
            }
        }
        
        private bool TeleportToPositionInternal(string destinationName, GameObject target, bool waitForFinish, bool useTransitionEffect)
        {
            PositionTransistorData data = null;
            if (!TeleportLocationCatalog.isNoneOrNull)
            {
                SceneTeleportLocationCatalog tpCatalog = TeleportLocationCatalog.value;
                // A catalog entry takes priority over the destination name. A miss logs an error,
                // ends the action as failed and returns true, so OnExecute does nothing more.
                if (tpCatalog.TryGetLocation(destinationName, out Vector3 location))
                {
                    data = new PositionTransistorData(target, location, true);
                }
                else
                {
                    Debug.LogError($"[TeleportToPosition] 텔레포트 카탈로그 에셋에서 '{destinationName}'을 찾지 못했습니다.", tpCatalog);
                    EndAction(false);
                    return true;
                }
            }

            // This is reached only when no catalog is assigned; the destination name is passed to
            // the transition data as is.
            data ??= new PositionTransistorData(target, destinationName, true);

            // The HUD is hidden only when something will show it again, because the
            // after-transition callback is set only with waitForFinish.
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
                        // The callback is set only when waiting, so without WaitForFinish
                        // OnExecute ends the action and the callback never ends it a second time.
                        config.OnAfterTransition = EndActionAtAfterTeleportation;
                    }
                    config.UseTransitionEffect = useTransitionEffect;
                }), out _);
            return false;
        }

        private bool TeleportToGameLevelInternal(GameObject target, string destinationName, bool waitForFinish, bool useTransitionEffect)
        {
            GameLevel gameLevel = GameLevel.value;
            // A missing GameLevel passes null startup scenes, since an unassigned Unity object
            // converts to false.
            string[] startupScenes = gameLevel ? gameLevel.StartupScenes : null;
            bool isPlayer = target.CompareTag("Player");
            // Only a target tagged "Player" unloads the previous level; any other object is moved
            // without unloading it.
            bool unloadPreviousLevel = isPlayer;
            
            GameLevelTransitionData data = null;
            string sceneName = SceneName.value;
            if (!TeleportLocationCatalog.isNoneOrNull)
            {
                SceneTeleportLocationCatalog tpCatalog = TeleportLocationCatalog.value;
                if (tpCatalog.TryGetLocation(destinationName, out Vector3 location))
                {
                    data = new GameLevelTransitionData(startupScenes, sceneName, target, location, true);
                }
                else
                {
                    Debug.LogError($"[TeleportToGameLevel] 텔레포트 카탈로그 에셋에서 '{destinationName}'을 찾지 못했습니다.", tpCatalog);
                    EndAction(false);
                    return true;
                }
            }

            // With no catalog, the scene name and destination name both go into the level
            // transition data.
            data ??= new GameLevelTransitionData(startupScenes, sceneName, target, destinationName, true);

            if (waitForFinish && useTransitionEffect)
            {
                // 텔레포트 중 HUD 숨기기
                HUDVisibilityController.Hide(HUDType.All);
            }
            
            GameplayIngredients.Manager.Get<GameLevelTransistor>()
                .StartTransition(data.Configure(config =>
                {
                    if (waitForFinish)
                    {
                        // 텔레포트 끝난 후 HUD 보이기
                        config.OnAfterTransition = EndActionAtAfterTeleportation;
                    }
                    config.UseTransitionEffect = useTransitionEffect;
                    config.UnloadPreviousLevel = unloadPreviousLevel;
                }), out _);
            return false;
        }

        private void EndActionAtAfterTeleportation()
        {
            // UseTransitionEffect is read again at callback time, not taken from the value
            // captured when the transition started.
            if (UseTransitionEffect.value)
            {
                HUDVisibilityController.Show(HUDType.All); 
            }
            EndAction(true);
        }
    }
}

/*
 * Moves the agent, or the player when UsePlayer is set, to a named destination, either in its
 * current scene or in another scene loaded through a level transition. A scene name that is None,
 * empty or only whitespace counts as no scene, so the move then stays in the current scene. A
 * catalog, when assigned, supplies the position. The action ends after a failed catalog lookup,
 * right after the transition starts, or, with WaitForFinish, in the after-transition callback.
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
    public class TeleportToGameLevel : ActionTask<Transform>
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
                // IsSceneNameEmpty tests this display text, so a name of only spaces is left out
                // of the summary.
                string sceneValue = SceneName.ShowMostUsefulBBParameterInfo();
                if (TeleportLocationCatalog == null || TeleportLocationCatalog.isNoneOrNull)
                {
                    string moveStr = IsSceneNameEmpty(sceneValue) ? string.Empty : sceneValue + "의 ";
                    return $"{targetName}을(를) {moveStr}{destinationValue}으로 순간이동합니다.";
                }
                else
                {
                    string sceneStr = IsSceneNameEmpty(sceneValue) ? string.Empty : sceneValue + "로 이동한 후, ";
                    string tpName = TeleportLocationCatalog.value.name;
                    // The catalog asset name must contain an underscore and is cut at the last
                    // one, so "Town_Catalog" becomes "Town"; without one, Substring gets -1 and
                    // throws.
                    tpName = tpName.Substring(0, tpName.LastIndexOf('_'));
                    return $"{sceneStr}{targetName}을(를) {tpName}의 {destinationValue}으로 순간이동합니다.";
                }
            }
        }
        
        protected override void OnExecute()
        {
            GameObject target = UsePlayer.value ? PlayerCharacterFinder.GameObject : agent.gameObject;
            string destinationName = DestinationName.value;
            bool withWaitFinish = WaitForFinish.value;
            bool useTransitionEffect = UseTransitionEffect.value;
            // With no usable scene name, or one equal to the target's current scene, the move
            // stays in place; for example "Town" while the target is in "Town" gives a position
            // teleport.
            if (IsSceneNameEmpty(SceneName.value) || SceneName.value == target.scene.name)
            {
                if (TeleportToPositionInternal(destinationName, target, withWaitFinish, useTransitionEffect))
                    return;
            }
            else
            {
                if (TeleportToGameLevelInternal(target, destinationName, withWaitFinish, useTransitionEffect))
                    return;
            }
            // A true result from a helper means the action has already ended as failed. With
            // WaitForFinish, EndActionAtAfterTeleportation ends it later instead.
            if (!withWaitFinish)
            {
                EndAction(true);
            }
        }
        private bool TeleportToGameLevelInternal(GameObject target, string destinationName, bool waitForFinish, bool useTransitionEffect)
        {
            GameLevel gameLevel = GameLevel.value;
            // A missing GameLevel gives null startup scenes, since an unassigned Unity object
            // converts to false.
            string[] startupScenes = gameLevel ? gameLevel.StartupScenes : null;
            bool isPlayer = target.CompareTag("Player");
            // Only a target tagged "Player" unloads the previous level; any other object joins the
            // new level without unloading it.
            bool unloadPreviousLevel = isPlayer;
            
            GameLevelTransitionData data = null;
            string sceneName = SceneName.value;
            if (!TeleportLocationCatalog.isNoneOrNull)
            {
                SceneTeleportLocationCatalog tpCatalog = TeleportLocationCatalog.value;
                // A catalog entry takes priority over the destination name. A miss logs an error,
                // ends the action as failed and returns true, so OnExecute stops there.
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

            // This is reached only without a catalog; the destination name itself goes into the
            // level data.
            data ??= new GameLevelTransitionData(startupScenes, sceneName, target, destinationName, true);

            // The HUD is hidden only when waiting, because only then is the callback set that
            // shows it again.
            if (waitForFinish && useTransitionEffect)
            {
                // 텔레포트 중 HUD 숨기기
                HUDVisibilityController.Hide(HUDType.All);
            }
            
            GameplayIngredients.Manager.Get<GameLevelTransistor>()
                .StartTransition(data.Configure(config =>
                {
                    // The callback is set only when waiting, so the action is never ended both
                    // here and in OnExecute.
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
        
        private bool TeleportToPositionInternal(string destinationName, GameObject target, bool waitForFinish, bool useTransitionEffect)
        {
            PositionTransistorData data = null;
            if (!TeleportLocationCatalog.isNoneOrNull)
            {
                SceneTeleportLocationCatalog tpCatalog = TeleportLocationCatalog.value;
                // A failed lookup ends the action as failed before any transition starts.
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

            // This is reached only without a catalog; the destination name itself goes into the
            // position data.
            data ??= new PositionTransistorData(target, destinationName, true);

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
                        config.OnAfterTransition = EndActionAtAfterTeleportation;
                    }
                    config.UseTransitionEffect = useTransitionEffect;
                }), out _);
            return false;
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
        
        /// <summary>
        /// Checks the parameter's binding as well as the given text, so an unbound SceneName counts
        /// as empty whatever string is passed; "  " is empty, "Town" is not.
        /// </summary>
        private bool IsSceneNameEmpty(string sceneName)
        {
            return SceneName.isNoneOrNull || string.IsNullOrWhiteSpace(sceneName);
        }
    }
}

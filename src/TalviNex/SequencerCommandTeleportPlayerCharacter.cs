/*
 * Moves the player into a game level by level code, either to coordinates or to a position tag,
 * through the GameLevelTransistor manager. Parameters are parsed first, and then the level is
 * looked up. The transition loads the level's startup scenes, and the first of them supplies the
 * active main scene. When the transition effect is on, the HUD is hidden for the transition's
 * duration and shown again afterwards. Stop runs last on every path.
 */
using GameplayIngredients;
using PixelCrushers.DialogueSystem;
using PixelCrushers.DialogueSystem.SequencerCommands;
using System.Collections;
using UnityEngine;
using System.Linq;

namespace TalviNex
{
    // 플레이어 장소 이동
    public class SequencerCommandTeleportPlayerCharacter : SequencerCommand
    {
        // parameters := GameLevelCode positionX positionY | GameLevelCode position | positionX positionY | position

        IEnumerator Start()
        {
            // Parameter 0 passes through ParseParameterForLuaCode with an empty-string fallback.
            var gameLevelCode = SequencerUtility.ParseParameterForLuaCode(GetParameter(0), string.Empty);
            // isPosition is true when parameter 1 is not a number, which makes it a tag. For
            // example, "Town 3 4" gives coordinates (3,4), while "Town Gate" gives the tag Gate.
            bool isPosition = !float.TryParse(GetParameter(1), out _);
            Vector2 position = Vector2.zero;
            string tag = "";
            bool useTransitionEffect;

            if (!isPosition)
            {
                var positionX = GetParameterAsFloat(1);
                var positionY = GetParameterAsFloat(2);
                position = new Vector2(positionX, positionY);
                // The effect flag is at index 3 with coordinates and at index 2 with a tag, and it
                // defaults to true.
                useTransitionEffect = GetParameterAsBool(3, true);
            }
            else
            {
                tag = SequencerUtility.ParseParameterForLuaCode(GetParameter(1), string.Empty);
                useTransitionEffect = GetParameterAsBool(2, true);
            }

            // When the level code is unknown, the command stops without moving the player.
            if (GameLevelGetter.IsExists(gameLevelCode))
            {
                // From this point on, StartupScenes must contain at least one scene for First() to
                // succeed.
                var gameLevel = GameLevelGetter.Get(gameLevelCode);

                var playerObj = GameObject.FindWithTag("Player");
                Coroutine transitionCoroutine;
                if (!isPosition)
                {
                    // This call and the one below differ only in whether they pass position or
                    // positionTag.
                    Manager.Get<GameLevelTransistor>().StartTransition(
                        new GameLevelTransitionData(
                            scenes: gameLevel.StartupScenes,
                            activeScene: GameLevel.GetMainSceneName(gameLevel.StartupScenes.First()),
                            gameObject: playerObj,
                            position: position,
                            useTransitionEffect: useTransitionEffect), out transitionCoroutine);
                }
                else
                {
                    // 존 체계가 변경됨 이동 지점 라벨이 다중일 수 있으므로 넘어오는건 string으로 넘어옴
                    Manager.Get<GameLevelTransistor>().StartTransition(
                        new GameLevelTransitionData(
                            scenes: gameLevel.StartupScenes,
                            activeScene: GameLevel.GetMainSceneName(gameLevel.StartupScenes.First()),
                            gameObject: playerObj,
                            positionTag: tag,
                            useTransitionEffect: useTransitionEffect), out transitionCoroutine);
                }
                

                // The HUD is hidden only after the transition has started, and only when the
                // effect is used.
                if (useTransitionEffect)
                {
                    HUDVisibilityController.Hide(HUDType.All);
                }

                // Waiting on this coroutine keeps the command alive until the transition ends.
                yield return transitionCoroutine;

                if (useTransitionEffect)
                {
                    HUDVisibilityController.Show(HUDType.All);
                }
            }
            Stop();
        }
    }

}

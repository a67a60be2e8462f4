/*
 * Starts a new game. After the shared loading start, the Gameplay and essential scenes are added.
 * The prologue moves the Ellie object into the Train0 level and sets the new-game clock. Loading
 * then ends, the caller's callback runs, and the save history is initialized as a new game.
 */
using System;
using System.Collections;
using GameplayIngredients;
using Opsive.UltimateInventorySystem.Core;
using PixelCrushers.DialogueSystem;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace TalviNex
{
    public class NewGameLoader : GameLoader
    {
        public void StartNewGame(out Coroutine coroutine, Action onCompleteLoadingCallback = null)
        {
            coroutine = StartCoroutine(StartNewGameSequence(onCompleteLoadingCallback));
        }

        IEnumerator StartNewGameSequence(Action onCompleteLoadingCallback)
        {
            yield return StartLoading();

            yield return LoadGameplayScene();
            yield return LoadEssentialScenes();

            yield return StartPrologue();

            yield return EndLoading();

            onCompleteLoadingCallback?.Invoke();

            // 4월 2일 - 해당 함수가 호출된 현재 시간으로 세이브 및 플레이어 영역 진입 시간이 기록됩니다.
            Save.SaveHistory.InitializeAsNewGame();
        }

        IEnumerator StartPrologue()
        {
            // Ellie is looked up by name among the scenes loaded so far, before the level
            // transition starts.
            var ellie = GameObject.Find("Ellie");
            Manager
                .Get<GameLevelTransistor>()
                .StartTransition(new GameLevelTransitionData(
                    GameLevelGetter.Get("Train0").StartupScenes,
                    "Train0",
                    ellie,
                    new Vector3(-64.51f, -118.2f, 0),
                    comeBack: false
                ), out var bg);
            yield return bg;

            TalviNex.Time.TimeManager.SetCurrentTime(TalviNex.Time.TimeManager.NewGameInitializedDateTime);

            // The cinematic scene load is started but not awaited, so EndLoading can begin while
            // it is still loading.
            SceneLoader.LoadSceneAsync("Cinematic_Train", out var op, LoadSceneMode.Additive);
        }
    }
}

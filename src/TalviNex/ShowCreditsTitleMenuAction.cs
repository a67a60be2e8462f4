/*
 * Title-menu entry, always active, that leaves the title for a credits scene. ExitCallback blocks
 * input, fades the screen out, then starts loading the scene on a global coroutine runner and
 * restores input right away. The scene fades back in only after it has loaded.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using GameplayIngredients;
using NaughtyAttributes;
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using SceneManager = UnityEngine.SceneManagement.SceneManager;


namespace TalviNex
{
    [Serializable]
    public class ShowCreditsTitleMenuAction : ITitleMenuAction
    {
        [SerializeField, Label("배경 FadeOut 시간")]
        private float _fadeOutBackGroundTime = 0.5f;
        
        [SerializeField, Label("메뉴 이름")]
        LocalizedString _menuName;
        public LocalizedString MenuName => _menuName;
        public bool IsActive => true;
        [SerializeField, Label("타이틀용 크레딧 씬")]
        SceneReference _sceneForTitleCredits;

        public IEnumerator StartCallback(List<string> files)
        {
            yield break;
        }

        public IEnumerator ExitCallback()
        {
            GameInputManager.DeactivatePlayerInput();
            yield return ScreenTransition.OutCoroutine("Fade", _fadeOutBackGroundTime);
            // The load is started but not awaited, so ExitCallback returns and input is restored
            // before the credits scene has loaded.
            GlobalCoroutineRunner.StartCoroutine(LoadCreditsScene(_sceneForTitleCredits.SceneName));
            GameInputManager.ActivatePlayerInput();
        }

        /// <summary>
        /// Loads the scene, waits half a second, then fades the screen back in over half a second.
        /// </summary>
        private static IEnumerator LoadCreditsScene(string sceneName)
        {
            yield return SceneManager.LoadSceneAsync(sceneName);
            yield return new WaitForSeconds(0.5f);
            ScreenTransition.In("Fade", 0.5f);
        }
    }
}

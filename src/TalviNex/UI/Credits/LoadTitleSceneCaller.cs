/*
 * Replaces every loaded scene with the configured title scene, then starts a 0.1-second "Fade"
 * screen transition in.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace TalviNex.UI.Credits
{
    public class LoadTitleSceneCaller : MonoBehaviour
    {
        [SerializeField] private SceneReference _titleScene;

        public void Execute()
        {
            SceneManager.LoadScene(_titleScene.SceneName, LoadSceneMode.Single);
            
            ScreenTransition.In("Fade", 0.1f, Array.Empty<object>());
        }
    }
}

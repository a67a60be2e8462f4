/*
 * Loads or unloads every referenced scene in a coroutine. The operations run one after another,
 * and each async operation is awaited before the next starts. After the chosen operation has
 * finished, the OnAfterAction callables run with the original instigator.
 */
using System;
using System.Collections;
using GameplayIngredients;
using GameplayIngredients.Actions;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace TalviNex
{
    [Callable("Scene")]
    [AddComponentMenu("Gameplay Ingredients/Scene/Load | Unload Scene Action")]
    public class LoadUnloadSceneAction : ActionBase
    {
        private enum ActionType
        {
            Load,
            Unload
        }

        [SerializeField]
        private ActionType _actionType;
        public SceneReference[] SceneReferences;
        public Callable[] OnAfterAction;
        
        public override void Execute(GameObject instigator = null)
        {
            // Execute returns at once; the scene work and the callbacks happen over later frames.
            StartCoroutine(ExecuteCoroutine(instigator));
        }

        private IEnumerator ExecuteCoroutine(GameObject instigator)
        {
            switch (_actionType)
            {
                case ActionType.Load:
                yield return LoadScene();
                break;
                case ActionType.Unload:
                yield return UnloadScene();
                break;
            }
            
            // This runs only after the last scene operation has completed, so callbacks can rely
            // on the scenes being loaded or gone.
            Callable.Call(OnAfterAction, instigator);
        }

        private IEnumerator LoadScene()
        {
            foreach (var scene in SceneReferences)
            {
                // Additive mode keeps the scenes that are already open. Loads happen in array
                // order.
                yield return SceneManager.LoadSceneAsync(scene.SceneName, LoadSceneMode.Additive);
            }
        }

        private IEnumerator UnloadScene()
        {
            foreach (var scene in SceneReferences)
            {
                // Scenes are unloaded by name, one at a time, in array order.
                yield return SceneManager.UnloadSceneAsync(scene.SceneName);
            }
        }
    }
}

using UnityEngine;
using UnityEngine.SceneManagement;

namespace TalviNex
{
    /// <summary>
    /// An object of a scene that rides along with the player (the player survives scene loads): it can put itself
    /// under the player, and it is destroyed when the scene it came from unloads, so it never leaks into other
    /// scenes.
    /// </summary>
    public class SceneDependencyPlayerAttachedGameObject : MonoBehaviour
    {
        [SerializeField] private bool _attachToPlayerOnStart;

        private string _ownerSceneName;

        private void Awake()
        {
            _ownerSceneName = gameObject.scene.name;
            SceneManager.sceneUnloaded += OnSceneUnloaded;
        }

        private void Start()
        {
            if (_attachToPlayerOnStart)
                AttachToPlayer();
        }

        private void OnDestroy()
        {
            SceneManager.sceneUnloaded -= OnSceneUnloaded;
        }

        public void AttachToPlayer()
        {
            var player = PlayerCharacterFinder.GameObject;
            if (player != null)
                transform.SetParent(player.transform, true);
        }

        private void OnSceneUnloaded(Scene scene)
        {
            if (scene.name == _ownerSceneName && this != null)
                Destroy(gameObject);
        }
    }
}

/*
 * Checks the player's scene every frame and invokes OnCharacterMoveSuccess once each time it
 * differs from the last scene seen, then remembers the new one.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

public class MoveSceneEvent : MonoBehaviour
{
    public UnityEvent OnCharacterMoveSuccess = new UnityEvent();

    public GameObject Player;

    [SerializeField] private Scene _currentScene;

    private void Start()
    {
        // Seeds the remembered scene so no event fires on the first frame.
        _currentScene = Player.scene;
    }

    private void Update()
    {
        if (_currentScene != Player.scene)
        {
            OnCharacterMoveSuccess.Invoke();
            _currentScene = Player.scene;
        }
    }
}

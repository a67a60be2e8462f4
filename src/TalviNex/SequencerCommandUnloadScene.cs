/*
 * Starts an async unload of the scene named in parameter 0 and keeps the command running until the
 * unload completes.
 */
using PixelCrushers.DialogueSystem.SequencerCommands;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace TalviNex
{
    // 씬 언로드
    public class SequencerCommandUnloadScene : SequencerCommand
    {
        void Awake()
        {
            if (!SceneLoader.UnloadSceneAsync(GetParameter(0), out var asyncOp))
            {
                // There is no operation to wait on, so the command ends now.
                Stop();
                return;
            }

            asyncOp.completed += _ =>
            {
                Stop();
            };
        }
    }

}

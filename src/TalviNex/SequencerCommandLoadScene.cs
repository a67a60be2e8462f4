/*
 * Starts an additive async load of the scene named in parameter 0 and keeps the command running
 * until that load completes.
 */
using PixelCrushers.DialogueSystem.SequencerCommands;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace TalviNex
{
    // 씬 로드
    public class SequencerCommandLoadScene : SequencerCommand
    {
        void Awake()
        {
            if (!SceneLoader.LoadSceneAsync(GetParameter(0), out var asyncOp,
                loadSceneMode: LoadSceneMode.Additive))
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

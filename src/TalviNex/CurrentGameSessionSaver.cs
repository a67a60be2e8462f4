/*
 * Saves the game session: loaded scenes are saved first, then a coroutine fires the before-save
 * hook, gives the session a new file ID, appends it to the save history, waits on the file save,
 * fires the after-save hook, and writes the history and in-game logs under that ID.
 */
using System;
using System.Collections;
using GameplayIngredients;
using TalviNex.Save;
using UnityEngine;

namespace TalviNex
{
    public class CurrentGameSessionSaver : Manager
    {
        public static Action OnBeforeSaveSession;

        public static Action OnAfterSaveSession;

        [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.SubsystemRegistration)]
        static void Initialize()
        {
            // Cleared at startup so handlers subscribed in an earlier run don't fire again.
            OnBeforeSaveSession = null;
            OnAfterSaveSession = null;
        }

        public void SaveSession(string filePath, out Coroutine coroutine)
        {
            LoadedScenesSaver.SaveAllLoadedScene();

            coroutine = StartCoroutine(SaveSessionSequence(filePath));
        }
        IEnumerator SaveSessionSequence(string filePath)
        {
            OnBeforeSaveSession?.Invoke();

            SaveFileIdGetter.AssignNewSaveFileID();
            SaveHistory.Add(SaveFileIdGetter.CurrentFileID);
            yield return SaveFacade.Save(filePath);

            OnAfterSaveSession?.Invoke();

            LogManager.Write(new Log_SaveHistory(SaveHistory.List));
            LogManager.SaveInGameLogs(SaveFileIdGetter.CurrentFileID);
        }
    }
}

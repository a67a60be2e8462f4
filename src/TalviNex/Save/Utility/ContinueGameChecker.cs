/*
 * Decides whether the newest save can be continued and reports the result through UnityEvents.
 * CheckGameIsContinuable starts the check. If save files exist, it blocks UI input and loads the
 * last file's metadata in a coroutine. It then raises OnContinuable or OnDiscontinuable, followed
 * by OnCompleteCheck, and restores input. RequestContinueGame reads the flags that the check
 * leaves behind, so it depends on a finished check.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Scripting.APIUpdating;

using GameplayIngredients;
using TalviNex.Save.Metadata;

namespace TalviNex.Save.Utility
{
    /// <summary>
    /// Lets serialized references that name this class under TalviNex.Save.Core still resolve.
    /// </summary>
    [MovedFrom(true, null, "TalviNex.Save.Core", null)]
    public class ContinueGameChecker : MonoBehaviour
    {
        public UnityEvent OnBeginCheck = new UnityEvent();

        public UnityEvent OnCompleteCheck = new UnityEvent();

        public UnityEvent OnContinuable = new UnityEvent();

        public UnityEvent OnDiscontinuable = new UnityEvent();

        public UnityEvent OnContinueProceed = new UnityEvent();

        public OneButtonPopupHelper SaveFileExpiredPopup;

        private bool _isLastSaveFileExist;
        private bool _isLastSaveFileExpired;

        public void CheckGameIsContinuable()
        {
            // Reset so that a result from an earlier check is not read while this one runs.
            _isLastSaveFileExist = false;
            _isLastSaveFileExpired = false;

            OnBeginCheck.Invoke();

            if (SaveFileExists())
            {
                var inputManager = Manager.Get<GameInputManager>();
                // UI input stays off until DistributeEventByLoadableState turns it back on after
                // the coroutine ends.
                inputManager.UIInputModule.enabled = false;

                // Stops any earlier check, so only one completion callback runs.
                StopAllCoroutines();
                StartCoroutine(CheckLastSaveIsLoadableAsync(DistributeEventByLoadableState));
            }
            else
            {
                OnDiscontinuable.Invoke();
                OnCompleteCheck.Invoke();
            }
        }

        public bool SaveFileExists()
        {
            var saveFileNames = SaveFileGetter.GetAllSaveFiles();

            return saveFileNames != null && saveFileNames.Count > 0;
        }

        public IEnumerator CheckLastSaveIsLoadableAsync(System.Action completeCallback)
        {
            var saveMethod = AbstractMultiplatformCacheSaver.CreateCacheSaverByCurrentPlatform();
            var shortRankedFileNames = SaveFileGetter.GetAllSaveFiles();

            // The coroutine is public and can run without the earlier existence check, so it
            // handles an empty list itself.
            if (shortRankedFileNames.Count == 0)
            {
                _isLastSaveFileExist = false;
                _isLastSaveFileExpired = true;
                completeCallback?.Invoke();

                yield break;
            }

            SaveMetadata lastSlotMetadata = null;
            // The last entry of the list is treated as the most recent save.
            var lastSaveFileName = shortRankedFileNames.Last();
            yield return saveMethod.LoadMetadataBySaveFileNameAsync(lastSaveFileName,
                                                                    result: (result) =>
                                                                    {
                                                                        lastSlotMetadata = result;
                                                                    });

            // Metadata that fails to load is reported the same way as a missing save.
            if (lastSlotMetadata == null)
            {
                _isLastSaveFileExist = false;
                _isLastSaveFileExpired = true;
                completeCallback?.Invoke();

                yield break;
            }

            _isLastSaveFileExist = true;
            // An expired save still counts as existing and raises OnContinuable; the expiry is
            // handled later in RequestContinueGame.
            _isLastSaveFileExpired = lastSlotMetadata.IsExpiredVersion();

            completeCallback?.Invoke();
        }

        private void DistributeEventByLoadableState()
        {
            if (_isLastSaveFileExist)
            {
                OnContinuable.Invoke();
            }
            else
            {
                OnDiscontinuable.Invoke();
            }

            OnCompleteCheck.Invoke();

            var inputManager = Manager.Get<GameInputManager>();
            inputManager.UIInputModule.enabled = true;
        }

        public void RequestContinueGame()
        {
            if (_isLastSaveFileExist == false)
            {
                return;
            }

            // An expired save shows the popup, when one is assigned, instead of continuing.
            if (_isLastSaveFileExpired)
            {
                if (SaveFileExpiredPopup)
                {
                    SaveFileExpiredPopup.Show();
                }

                return;
            }

            OnContinueProceed?.Invoke();
        }
    }
}

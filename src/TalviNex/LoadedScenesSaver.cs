/*
 * Saves every AutoSaveApplier found in the loaded scenes, ignoring each one's save timing, then
 * logs once.
 */
using UnityEngine;

namespace TalviNex
{
    public static class LoadedScenesSaver
    {
        public static void SaveAllLoadedScene()
        {
            ExecuteSaveInAutoSaverAppliers(GetAllAutoSaverApplier());
            Debug.Log("[저장_현재 씬] 현재 씬 저장");
        }

        private static AutoSaveApplier[] GetAllAutoSaverApplier()
        {
            // Called without arguments, FindObjectsOfType skips inactive objects, so appliers on
            // disabled objects are not saved; the order of the array is unspecified.
            return Object.FindObjectsOfType<AutoSaveApplier>();
        }

        private static void ExecuteSaveInAutoSaverAppliers(AutoSaveApplier[] autoSaveAppliers)
        {
            foreach (var autoSaveApplier in autoSaveAppliers)
                autoSaveApplier.StartSaveAllSynchronous();
        }
    }
}

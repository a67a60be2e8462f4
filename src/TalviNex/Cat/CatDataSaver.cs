/*
 * Saves and loads CatDataManager's state under two fixed keys: every runtime cat entry as one
 * array, and the adopted cat's ID. The coroutine overrides run the session methods at once and
 * finish in a single step.
 */
using TalviNex.Save;
using System.Collections;
using System.Linq;

namespace TalviNex.Cat
{
    public class CatDataSaver : AbstractMonoSavable, ISaveSession
    {
        private static string CATDATA_SAVE_KEY => "System_CatData";
        private static string CATDATA_ADOPT_CAT_ID_SAVE_KEY => "System_CatData_AdoptCatID";

        void ISaveSession.Save()
        {
            var catDataArray = CatDataManager.DynamicCatDataDictionary.Values.ToArray();
            SaveFunction.Save(CATDATA_SAVE_KEY, catDataArray);
            SaveFunction.Save(CATDATA_ADOPT_CAT_ID_SAVE_KEY, CatDataManager.AdoptedCatID);
        }

        void ISaveSession.Load()
        {
            // Missing keys fall back to a null array and an empty ID, which OnLoad turns into
            // table defaults and no adopted cat.
            CatData[] catDataArray = SaveFunction.Load(CATDATA_SAVE_KEY, out CatData[] loadedCatDataArray) ? loadedCatDataArray : null;
            string adoptedCatID = SaveFunction.Load(CATDATA_ADOPT_CAT_ID_SAVE_KEY, out string catDataAdoptCatID) ? catDataAdoptCatID : string.Empty;

            CatDataManager.OnLoad(catDataArray, adoptedCatID);
        }

        public override IEnumerator Save()
        {
            ((ISaveSession)this).Save();
            yield break;
        }

        public override IEnumerator Load()
        {
            ((ISaveSession)this).Load();
            yield break;
        }
    }
}

/*
 * Moves the wish list between WishListRegisterManager and the save system under two keys, one for
 * entries and one for changed marks. On load, an absent key gives null to LoadSaveData instead of
 * a load call. The object persists across scene loads.
 */
using System.Collections;
using GameplayIngredients;
using TalviNex.Save;
using UnityEngine;

namespace TalviNex
{
    /// <summary>
    /// Saves the wish list entries and their changed marks with the game.
    /// </summary>
    public class WishListSaver : AbstractMonoSavable
    {
        private const string SAVE_KEY_ENTRIES = "Player_WishList_Entries";
        private const string SAVE_KEY_CHANGED = "Player_WishList_Changed";

        private void Start()
        {
            DontDestroyOnLoad(gameObject);
        }

        public override IEnumerator Save()
        {
            var (entries, changed) = Manager.Get<WishListRegisterManager>().GetSaveData();
            SaveFunction.Save(SAVE_KEY_ENTRIES, entries);
            SaveFunction.Save(SAVE_KEY_CHANGED, changed);
            // Both coroutines finish in one step; the yield break only makes them iterators.
            yield break;
        }

        public override IEnumerator Load()
        {
            var entries = SaveFunction.KeyExists(SAVE_KEY_ENTRIES)
                ? SaveFunction.Load<WishListRegisterManager.WishListData[]>(SAVE_KEY_ENTRIES)
                : null;
            var changed = SaveFunction.KeyExists(SAVE_KEY_CHANGED)
                ? SaveFunction.Load<string[]>(SAVE_KEY_CHANGED)
                : null;
            Manager.Get<WishListRegisterManager>().LoadSaveData(entries, changed);
            yield break;
        }
    }
}

/*
 * Adopts the cat whose ID is stored in _askedAdoptCatID, uses up one adoption item and announces
 * the adoption two seconds later. While enabled it registers itself in a static Utility field so
 * other code can reach it. The delayed notice opens the note page on the cat's entry, posts an
 * urgent notification and reinitializes the give-up manager.
 */
using TalviNex.UI;
using TalviNex.UI.Note.Shared;
using TalviNex.UI.Note.ViewModels;
using TalviNex.UI.Note.Views;
using Opsive.UltimateInventorySystem.Core;
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.Serialization;

namespace TalviNex.Cat
{
    public class CatAdoptSystem : MonoBehaviour
    {
        [FormerlySerializedAs("_adoptCatLocalizedString")] [SerializeField] private LocalizedString _catAdoptedMessageString;

        internal string _askedAdoptCatID;

        private GiveUpCatManager _giveUpCatManager;

        private void OnEnable()
        {
            Utility._catAdoptSystem = this;

            if (_giveUpCatManager == null)
            {
                _giveUpCatManager = GameplayIngredients.Manager.Get<GiveUpCatManager>();
            }
        }

        private void OnDisable()
        {
            Utility._catAdoptSystem = null;
        }

        public void AdoptCat()
        {
            string id = _askedAdoptCatID;

            if (string.IsNullOrEmpty(id))
            {
                Debug.LogError($"[{nameof(CatAdoptSystem)}] catID 가 비어있습니다.");
                return;
            }

            if (CatDataManager.GetCatData(id) == null)
            {
                Debug.LogError($"[{nameof(CatAdoptSystem)}] {id}의 데이터가 존재하지 않습니다.");
                return;
            }

            // The notice is scheduled before adoption and reads _askedAdoptCatID when it fires, so
            // it reports whatever ID is set at that moment.
            Invoke(nameof(NotifyAdoptCat), 2f);

            CatDataManager.AdoptCat(_askedAdoptCatID);

            ItemDefinition catAdoptionToken = InventorySystemManager.GetItemDefinition("Cat_Adopt_Item");
            // Removes exactly one unit of the adoption item from the player's inventory.
            InventoryUtility.PlayerInventory.RemoveItem(catAdoptionToken.DefaultItem, 1);
        }

        private void NotifyAdoptCat()
        {
            CatData catData = CatDataManager.GetCatData(_askedAdoptCatID);

            string message = _catAdoptedMessageString.GetLocalizedString();
            // The real name shows only once it has been unlocked; otherwise the placeholder is
            // used.
            string name = catData.IsNameUnlocked ? CatDataManager.GetCatDataAsset(catData.ID)?.Name : "???";

            UIManager.GetRootUI("DefaultUI").GetUIController<NotePageUIView>()
                .GetComponent<NotePageUIViewModel>().SetCurrentPage(ConsolidateNotePageUIViewModel.CategoryPage.Cat, catData.ID);

            CatDataAsset catDataAsset = CatDataManager.GetCatDataAsset(catData.ID);
            NotificationCenter.Notify<IAcquireMessageFormat>(NotificationPath.AcquirementItemMessage, Priority.Urgent, new EncyclopediaMessageFormat(catDataAsset.NotificationIcon, name, message, EncyclopediaSingleLineUI.FrameType.Special));

            _giveUpCatManager.Initialize();
        }
    }
}

using UnityEngine;
using UnityEngine.Localization;
using PixelCrushers.DialogueSystem;
using TalviNex;
#if  UNITY_EDITOR
using UnityEditor;
using UnityEditor.Localization;
#endif

namespace TalviNex
{
    public class DisplayTableUICaller : ItemStorageBoxCaller
    {
        [SerializeField]
        private LocalizedString _uiTitleString;

        public override void Open()
        {
            if(ItemStorageBoxCache.TryGetValue(StorageID, out ItemStorageBox itemStorageBox) == false)
                return;
            
            itemStorageBox.Open(_uiTitleString, _onClose.Invoke, _openUIName);
            _onOpen.Invoke();
        }

        [LuaMethod(null, null)]
        private static void OpenDisplayTableUI(string displayTableStorageId)
        {
            DialogueManager.instance.conversationEnded += OnConversationEnded;
            void OnConversationEnded(Transform actor)
            {
                if (ItemStorageBoxCache.TryGetValue(displayTableStorageId, out ItemStorageBox itemStorageBox))
                {
                    DisplayTableUICaller caller = itemStorageBox.GetComponentInChildren<DisplayTableUICaller>();
                    if (caller)
                    {
                        caller.Open();
                    }
                }
                DialogueManager.instance.conversationEnded -= OnConversationEnded;
            }
        }
    }
}

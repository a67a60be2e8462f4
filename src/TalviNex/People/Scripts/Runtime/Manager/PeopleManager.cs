/*
 * Tracks each resident's present progress on their stored metadata and raises notifications about
 * it. Revealing a present records the item name, posts a localized superscript through the
 * notification center and then raises an event. The completion check compares unlocked names
 * against the present table, and the reward flag is read and set on the same metadata. Every
 * method except the note UI notice first looks up metadata through one helper and stops, with an
 * error log, when none exists.
 */
using TalviNex.People.Scripts.Runtime.NotificationCenter;
using TalviNex.People.Runtime.Metadata;
using TalviNex.Core.ContentDatabase;
using TalviNex.Core.ContentDatabase.Localization;
using UnityEngine;
using TalviNex;

namespace TalviNex.People.Scripts.Runtime.Manager
{
    public static class PeopleManager
    {
        // ------------------------------ 선물 공개(Unknown -> Displayed) ------------------------------
        public delegate void RevealPeoplePresentDelegate(string characterID, string itemName);
        public static event RevealPeoplePresentDelegate OnRevealPeoplePresent;

        public static void RevealPeoplePresent(string characterID, string itemName)
        {
            if (!TryGetMetadata(characterID, out var metadata))
                return;

            // 이미 전시(Display) 상태거나 보유(Unlock) 상태라면 무시
            if (metadata.RevealedPresentList.Contains(itemName) || metadata.UnlockedPresentList.Contains(itemName))
                return;

            // The check above keeps a name from entering the revealed list twice; the unread list
            // gets the same name alongside it.
            metadata.RevealedPresentList.Add(itemName);
            metadata.UnreadPresentList.Add(itemName);

            string superScript = StaticVariable.RevealPeoplePresentNotificationSuperscript.GetLocalizedStringSafe();
            PeopleNotificationCenter.Notify(characterID, superScript);
            // Subscribers hear only about presents that were newly revealed, after the
            // notification has been posted.
            OnRevealPeoplePresent?.Invoke(characterID, itemName);
        }

        public static bool IsAllPeoplePresentsUnlocked(string characterID)
        {
            if (!TryGetMetadata(characterID, out var metadata))
                return false;

            PresentTableAssetBase table = ContentDatabaseHandler.GetTable<NPCPresentTableAsset>("NPCPresentTableAsset");
            var presentDatas = table.GetPresentData(characterID);

            foreach (var info in presentDatas.PresentDefinitionInfos)
            {
                // Hidden presents never block completion, so a list that is empty or all hidden
                // yields true.
                if (info.HideFromUI == true)
                    continue;

                // Presents are matched by the default item's asset name, so unlocked entries must
                // use that exact name.
                string definitionName = info.ItemDefinition.DefaultItem.name;

                // A present that is only revealed still counts as missing here.
                if (!metadata.UnlockedPresentList.Contains(definitionName))
                    return false;
            }
            return true;
        }

        public static bool HasReceivedPeoplePresentUnlockReward(string characterID)
        {
            if (!TryGetMetadata(characterID, out var metadata))
                return false;

            return metadata.HasReceivedPresentUnlockReward;
        }

        public static void MarkAsReceivedPeoplePresentUnlockReward(string characterID)
        {
            if (!TryGetMetadata(characterID, out var metadata))
                return;

            metadata.HasReceivedPresentUnlockReward = true;
        }



        /// <summary>
        /// No metadata lookup happens here, so an unknown ID still reaches the notification center.
        /// </summary>
        public static void NotifyNoteUIUnlockMessage(string characterID)
        {
            string superScript = StaticVariable.NoteUIUnlockNotificationSuperscript.GetLocalizedStringSafe();
            PeopleNotificationCenter.Notify(characterID, superScript);
        }




        // ------------------------------ 메타데이터 헬퍼 ------------------------------
        private static bool TryGetMetadata(string characterID, out PeopleMetadata metadata)
        {
            metadata = PeopleMetadataManager.GetData(characterID);

            if (metadata == null)
            {
                Debug.LogError($"[PeopleManager] '{characterID}'에 해당하는 주민 메타데이터가 없습니다.");
                return false;
            }

            return true;
        }
    }
}

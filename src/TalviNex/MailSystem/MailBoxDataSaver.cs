/*
 * Saves and restores MailBoxData's two mail lists and its registered catalog IDs under a key built
 * from this object's unique ID. Save hands MailBoxData's own lists to SaveFunction. Load replaces
 * them with the saved ones, then loads the MailAsset for each mail's catalog one at a time and
 * stores each load context in MailBoxData's dictionary unless one is already stored for that
 * catalog.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TalviNex.Core;
using TalviNex.Save;
using UnityEngine;

namespace TalviNex.MailSystem
{
    [RequireComponent(typeof(MailBoxData))]
    [RequireComponent(typeof(UniqueIDReference))]
    public class MailBoxDataSaver : AbstractMonoSavable
    {
        private MailBoxData _mailBoxData;

        /// <summary>
        /// Finds the MailBoxData on the same object on first call and caches it; RequireComponent
        /// keeps one present there.
        /// </summary>
        public MailBoxData GetMailBoxData()
        {
            if (_mailBoxData == null)
            {
                _mailBoxData = GetComponent<MailBoxData>();
            }

            return _mailBoxData;
        }

        [System.Serializable]
        public struct MailBoxSaveData
        {
            public List<Mail> NormalMails;
            public List<Mail> MigrationMails;
            public List<string> RegisteredIDs;

            public MailBoxSaveData(List<Mail> normalMails, List<Mail> migrationMails, List<string> registeredIDs)
            {
                NormalMails     = normalMails;
                MigrationMails  = migrationMails;
                RegisteredIDs   = registeredIDs;
            }
        }

        private string GetSaveKey()
        {
            // For example, a unique ID of 42 gives the key "42_MailBoxData".
            return $"{UniqueIDManager.GetUniqueID(this)}_MailBoxData";
        }

        public override IEnumerator Save()
        {
            MailBoxData mailBoxData = GetMailBoxData();
            string      saveKey     = GetSaveKey();

            // The struct holds references to MailBoxData's own lists.
            MailBoxSaveData saveData = new MailBoxSaveData(
                mailBoxData._normalMails
                , mailBoxData._migrationMails
                , mailBoxData._registeredIDs);

            SaveFunction.Save(saveKey, saveData);
            yield break;
        }

        public override IEnumerator Load()
        {
            MailBoxData mailBoxData = GetMailBoxData();
            string      saveKey     = GetSaveKey();
            // Without saved data under the key, the current lists are left unchanged.
            if (SaveFunction.KeyExists(saveKey))
            {
                SaveFunction.Load(saveKey, out MailBoxSaveData saveData);
                mailBoxData._normalMails    = saveData.NormalMails;
                mailBoxData._migrationMails = saveData.MigrationMails;
                mailBoxData._registeredIDs  = saveData.RegisteredIDs;

                // Collects the catalog ID of every mail in both lists; an ID shared by several
                // mails appears once per mail.
                var catalogIDsInMails = mailBoxData._normalMails.Concat(mailBoxData._migrationMails).ToList()
                    .Select(x => x.CatalogID)
                    .ToArray();
                foreach (var catalogID in catalogIDsInMails)
                {
                    var catalog = mailBoxData.CatalogContainer.GetCatalog(catalogID);
                    // Catalog IDs unknown to the container are skipped, so their mails get no
                    // loaded asset.
                    if (catalog != null)
                        yield return MailAddressableContext.LoadAsync(catalog.MailAssetAddress, context =>
                            {
                                // The first context stored for a catalog is kept, and later loads
                                // of the same catalog are not stored.
                                if (mailBoxData._loadedMailDictionary.TryGetValue(catalog.ID, out _))
                                {
                                    return;
                                }

                                // 아직 등록되지 않은 경우에만 추가
                                mailBoxData._loadedMailDictionary.Add(catalog.ID, context);
                            }
                        );
                }
            }
        }
    }
}

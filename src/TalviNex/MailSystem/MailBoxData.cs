/*
 * Holds the delivered mails in two lists, normal and migration, plus the catalog IDs already sent,
 * and exposes index-based static operations on them through a single Instance. Sending a mail
 * needs its MailAsset: an asset already loaded for the catalog ID is reused, otherwise it is
 * loaded by address and its load context is kept in a dictionary keyed by catalog ID.
 * RefreshMailList sends each mailable catalog not yet registered, then possibly one friendship
 * mail. Removing the last mail of a catalog releases that catalog's loaded asset, and OnUpdate is
 * raised after each sent mail.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Opsive.UltimateInventorySystem.Core;
using TalviNex.Friendship;
using TalviNex.MailSystem.ModelSchema;
using static TalviNex.Timepass;
using UnityEngine;
using UnityEngine.AddressableAssets;

namespace TalviNex.MailSystem
{
    public class MailBoxData : MonoBehaviour
    {
        /// <summary>
        /// Set by the first component to be enabled and cleared only by that same component; the
        /// static members all read it.
        /// </summary>
        public static MailBoxData Instance { get; private set; }

        /// <summary>
        /// Catalog IDs sent at least once; RefreshMailList skips catalogs listed here, and each ID
        /// is added only once.
        /// </summary>
        internal List<string> _registeredIDs  = new List<string>();
        /// <summary>
        /// A mail whose MailAsset type is Migration goes to _migrationMails, any other to
        /// _normalMails; the index arguments of the static methods refer to one of these two lists.
        /// </summary>
        internal List<Mail>   _normalMails    = new List<Mail>();
        internal List<Mail>   _migrationMails = new List<Mail>();

        /// <summary>
        /// Raised after each mail is added to a list.
        /// </summary>
        public static event Action OnUpdate;

        /// <summary>
        /// One load context per catalog ID; entries are disposed when their catalog is released or
        /// when the component is destroyed.
        /// </summary>
        private Dictionary<string, MailAddressableContext> _operationHandleDictionary
            = new Dictionary<string, MailAddressableContext>();

        /// <summary>
        /// The same dictionary under another name, which MailBoxDataSaver uses to register the
        /// contexts it loads.
        /// </summary>
        internal Dictionary<string, MailAddressableContext> _loadedMailDictionary
        {
            get { return _operationHandleDictionary; }
        }

        private MailCatalogContainer _catalogContainer;

        public MailCatalogContainer CatalogContainer
        {
            get
            {
                // Loaded from Resources on first access and cached; if the load finds nothing, the
                // next access tries again.
                if (!_catalogContainer)
                {
                    _catalogContainer = Resources.Load<MailCatalogContainer>("MailCatalogContainer/MailCatalogContainer");
                }

                return _catalogContainer;
            }
        }

        private void OnEnable()
        {
            // A second enabled component does not replace the existing Instance, but it still
            // subscribes to the event below.
            if (!Instance)
            {
                Instance = this;
            }

            // RefreshMailList is subscribed so it runs when the sleep fade-in event fires while
            // this component is enabled.
            SleepCoroutineEvent.Coroutine_OnBeginFadeIn += RefreshMailList;
        }

        private void OnDisable()
        {
            if (Instance == this)
            {
                Instance = null;
            }

            // Unsubscribes whether or not this component was Instance.
            SleepCoroutineEvent.Coroutine_OnBeginFadeIn -= RefreshMailList;
        }

        private void OnDestroy()
        {
            // Handles are kept while the component is only disabled, so the mails keep their assets
            // when it is enabled again.
            foreach (var operationHandlePair in _operationHandleDictionary)
            {
                operationHandlePair.Value.Dispose();
            }
        }

        public bool TryGetMailResourceFromID(string id, out MailAsset result)
        {
            result = null;

            // Fails with a warning when the catalog was never loaded or its handle is no longer
            // valid.
            if (!_operationHandleDictionary.TryGetValue(id, out var context) || !(context.OperationHandle.IsValid()))
            {
                Debug.LogWarning($"[우편 시스템] 해당 카탈로그 ID 리소스가 로드되지 않았습니다.");
                return false;
            }

            result = context.Result;
            // Returns the asset's own bool conversion, so a null Result gives false even when the
            // handle is valid.
            return result;
        }

        public IEnumerator RefreshMailList()
        {
            Debug.Log("[우편 시스템] 메일 리스트 갱신 시작");
            // ** 1. 보내지 않은(최신 상태가 아닌) 우편물 보내기
            List<MailCatalog> mailableCatalogs = CatalogContainer.GetAllMailableCatalogs();
            // Step 1 is skipped when the list is null or empty.
            if (mailableCatalogs is { Count: > 0 })
            {
                // 우편함에 보내지 않은 우편물(등록되지 않은 카탈로그) 리스트 가져오기
                List<MailCatalog> unregisteredCatalogs =
                    mailableCatalogs.FindAll(x => !_registeredIDs.Contains(x.ID));
                // Each catalog is loaded and sent before the next one starts, so mails are added
                // in the list's order.
                foreach (MailCatalog unregisteredCatalog in unregisteredCatalogs)
                {
                    yield return LoadMailAssetAndSendMail(unregisteredCatalog);
                }
            }

            // ** 2. 친밀도에 따른 우편 보내기
            if (FriendshipRewardMailHandler.TryGetRandomMail(CatalogContainer, out MailCatalog randomFriendshipMailCatalog))
            {
                // At most one friendship mail is sent per refresh.
                yield return LoadMailAssetAndSendMail(randomFriendshipMailCatalog);
            }
            
            Debug.Log("[우편 시스템] 메일 리스트 갱신 완료");
        }

        public static void SendMail(string catalogID, ItemDefinitionNameWithAmount[] itemIDWithAmount = null,
            CurrencyNameWithAmount[] currencyIDWithAmount = null)
        {
            // Starts the work on Instance so callers need not run a coroutine; the mail is added
            // either at once or after its asset finishes loading.
            Instance.StartCoroutine(Instance.SendMailRoutine(catalogID, itemIDWithAmount, currencyIDWithAmount));
        }

        private IEnumerator SendMailRoutine(string catalogID, ItemDefinitionNameWithAmount[] itemIDWithAmount,
            CurrencyNameWithAmount[] currencyIDWithAmount)
        {
            // 이미 가지고 있는 메일(MailAsset) 사용
            if (TryGetMailResourceFromID(catalogID, out MailAsset mailAsset))
            {
                // With a reused asset the mail is added synchronously and no load takes place.
                SendMailInternal(catalogID, mailAsset, itemIDWithAmount, currencyIDWithAmount);
                yield break;
            }

            // 없는 경우  Catalog에서 해당 메일 정보 가져와 MailAsset로드
            MailCatalog catalog = CatalogContainer.GetCatalog(catalogID);
            // An unknown catalog ID sends nothing.
            if (catalog != null)
            {
                yield return LoadMailAssetAndSendMail(catalog, itemIDWithAmount, currencyIDWithAmount);
            }
        }

        private IEnumerator LoadMailAssetAndSendMail(MailCatalog catalog,
            ItemDefinitionNameWithAmount[] itemIDWithAmount = null, CurrencyNameWithAmount[] currencyIDWithAmount = null)
        {
            // Waits for the load; the callback stores the context and then sends the mail.
            yield return MailAddressableContext.LoadAsync(catalog.MailAssetAddress, context =>
            {
                // TryAdd keeps an existing context for the ID, so a second load of the same
                // catalog does not overwrite it.
                _operationHandleDictionary.TryAdd(catalog.ID, context);
                MailAsset mailAsset = context.Result;
                // A load with no result still leaves its context in the dictionary but sends
                // nothing.
                if (mailAsset != null)
                {
                    SendMailInternal(catalog.ID, mailAsset, itemIDWithAmount, currencyIDWithAmount);
                }
            });
        }


        private void SendMailInternal(string catalogID, MailAsset mailAsset,
            ItemDefinitionNameWithAmount[] itemIDWithAmount = null, CurrencyNameWithAmount[] currencyIDWithAmount = null)
        {
            // 메일 생성
            Mail mail = new Mail(catalogID, mailAsset);
            // Null means no items, while an empty array still sets ContainsItem.
            if (itemIDWithAmount != null)
            {
                mail.ItemIDWithAmount =  itemIDWithAmount;
                mail.State            |= Mail.MailState.ContainsItem;
            }

            // 친밀도 보상 메일 아이템일 경우 우편 리소스에서 임의 아이템 하나 가져오기
            if (mailAsset.Type == MailAsset.MailType.FriendshipReward)
            {
                // 임의의 우편 아이템 1개 가져오기
                var attachedItem = mailAsset.GetRandomAttachedItem();
                // Replaces any items passed in with one random attached item from the asset.
                mail.ItemIDWithAmount = new[] { new ItemDefinitionNameWithAmount(attachedItem) };
                mail.State            |= Mail.MailState.ContainsItem;
            }

            if (currencyIDWithAmount != null)
            {
                mail.CurrencyIDWithAmount = currencyIDWithAmount;
                // Currency sets the same ContainsItem flag as items do.
                mail.State                |= Mail.MailState.ContainsItem;
            }

            // The asset type decides the list, so a Migration asset's mail is later addressed with
            // isMigration set to true.
            if (mailAsset.Type == MailAsset.MailType.Migration)
            {
                _migrationMails.Add(mail);
            }
            else
            {
                _normalMails.Add(mail);
            }

            // Keeps _registeredIDs free of duplicates even when one catalog is sent many times.
            if (!_registeredIDs.Contains(catalogID))
            {
                _registeredIDs.Add(catalogID);
            }
            // The sent script runs only after the mail is in its list and the ID is registered;
            // listeners are notified last.
            mailAsset.RunOnMailSentScript();
            OnUpdate?.Invoke();
        }

        // 내부에서 더 이상 사용하지 않는 카탈로그 Addressable 에셋 릴리스
        private void ReleaseMailAddressableData(string removedMailsCatalogIDs)
        {
            // Released (and forgotten, so a later mail of the catalog loads it again) only when no
            // mail of either list still uses the catalog.
            if (!_normalMails.Concat(_migrationMails).Any(x => x.CatalogID == removedMailsCatalogIDs)
                && _operationHandleDictionary.Remove(removedMailsCatalogIDs, out var operationHandle))
            {
                // Reached only when no mail in either list uses the catalog, e.g. with normal [A]
                // and migration [A], removing the normal A calls this method, but A stays loaded
                // because the migration list still uses it.
                operationHandle.Dispose();
            }
        }

        /// <summary>
        /// Returns null, not an empty sequence, when there is no Instance; the cast is lazy, so
        /// enumerating later reflects the list as it is then.
        /// </summary>
        public static IEnumerable<IMailModelSchema> NormalMails =>
            Instance ? Instance._normalMails.Cast<IMailModelSchema>() : null;

        public static IEnumerable<IMailModelSchema> MigrationMails =>
            Instance ? Instance._migrationMails.Cast<IMailModelSchema>() : null;

        public static bool TryGetMailAssetByCatalogID(string catalogID, out MailAsset result)
        {
            result = null;
            
            // Unlike TryGetMailResourceFromID, this checks the ID and Instance first and logs
            // nothing.
            if (string.IsNullOrEmpty(catalogID))
            {
                return false;
            }
            
            if (!Instance)
            {
                return false;
            }
            
            if (!Instance._operationHandleDictionary.TryGetValue(catalogID, out var context) ||
                !(context.OperationHandle.IsValid()))
            {
                return false;
            }

            result = context.Result;
            // As above, a null Result makes this false.
            return result;
        } 

        //** 배달 완료된 메일 가져오기
        public static bool TryGetMailDataFromIndex(int index, out IMailModelSchema result, bool isMigration = false)
        {
            result = null;
            if (!Instance)
            {
                return false;
            }

            var mails = isMigration ? Instance._migrationMails : Instance._normalMails;
            // Rejects out-of-range indexes, e.g. index 3 on a list of 3 mails.
            if (index < 0 || index >= mails.Count)
            {
                return false;
            }

            result = mails[index];
            return true;
        }

        // 배달 완료된 메일 수령 시도 : 전부 수령하지 못한 경우를 대비하여 bool값 out으로 처리
        public static bool TryReceiveMailItemAtIndex(int index, out bool isFullyReceived, bool isMigration = false)
        {
            isFullyReceived = false;
            if (!Instance)
            {
                return false;
            }

            var mails = isMigration ? Instance._migrationMails : Instance._normalMails;
            if (index < 0 || index >= mails.Count)
            {
                return false;
            }

            Mail mail = mails[index];
            // Mail.Receive reports whether everything attached was received.
            isFullyReceived = mail.Receive();

            // The fully-received script runs only when the catalog's asset is still loaded.
            if (isFullyReceived && Instance.TryGetMailResourceFromID(mail.CatalogID, out MailAsset mailAsset) &&
                mailAsset)
            {
                mailAsset.RunOnFullyReceivedScript();
            }
            
            // True means the index was valid, not that anything was received; isFullyReceived
            // tells that.
            return true;
        }

        public static bool TryRemoveMailAtIndex(int index, bool isMigration = false)
        {
            if (!Instance)
            {
                return false;
            }

            var mails = isMigration ? Instance._migrationMails : Instance._normalMails;
            if (index < 0 || index >= mails.Count)
            {
                return false;
            }

            Mail mail = mails[index];
            string catalogID = mail.CatalogID;
            // Removed first so the Exists check below sees only the remaining mails, e.g. removing
            // one of two mails of catalog A leaves one, so nothing is released.
            mails.RemoveAt(index);
            // 카탈로그가 다른 우편에서 사용되지 않는 경우에만 Addressable 릴리스
            if (!mails.Exists(x => x.CatalogID.Equals(catalogID)))
            {
                // Only this list is checked here; ReleaseMailAddressableData also checks the other
                // list before disposing.
                Instance.ReleaseMailAddressableData(mail.CatalogID);
            }

            return true;
        }

        // 읽음처리
        public static bool TryMarkAsReadMailAtIndex(int index, bool isMigration = false)
        {
            if (!Instance)
            {
                return false;
            }

            var mails = isMigration ? Instance._migrationMails : Instance._normalMails;
            if (index < 0 || index >= mails.Count)
            {
                return false;
            }

            // Adds the Seen flag and leaves the other flags as they are, so repeating it changes
            // nothing.
            mails[index].State |= Mail.MailState.Seen;

            return true;
        }

        // NewMail 체크처리
        public static bool TryMarkAsCheckedMailAtIndex(int index, bool isMigration = false)
        {
            if (!Instance)
            {
                return false;
            }

            var mails = isMigration ? Instance._migrationMails : Instance._normalMails;
            if (index < 0 || index >= mails.Count)
            {
                return false;
            }

            // Clears only the ReceivedToday (new mail) flag; Seen and other flags are kept.
            mails[index].State &= ~Mail.MailState.ReceivedToday;

            return true;
        }
    }
}

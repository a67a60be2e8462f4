using System.Collections.Generic;
using System.Linq;

using NaughtyAttributes;

using PixelCrushers;


using UnityEngine;
using UnityEngine.Localization;

namespace TalviNex
{
    /// <summary>
    /// 인 게임에서 납품 데이터를 관리하는 관리자입니다.
    /// </summary>
    public static class DeliveryManager
    {
        /// <summary>
        /// 도메인 리로드 없는 빌드 환경을 위한 초기화 메소드
        /// </summary>
        [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.SubsystemRegistration)]
        private static void DomainReset()
        {
            // Runs at SubsystemRegistration so that static state from a previous play session does
            // not carry over when domain reload is disabled.
            _deliveryClientDict.Clear();
            PreviousDeliveryResult = false;
            // Assets from both Resources folders are merged into one dictionary. ToDictionary
            // throws if two assets share a Key.
            var potionDeliveryDatas = Resources.LoadAll<DeliveryData>("DeliveryData");
            var normalDeliveryDatas = Resources.LoadAll<DeliveryData>("PotionDeliveryData");
            _deliveryDataDict = potionDeliveryDatas
                .Concat(normalDeliveryDatas)
                .ToDictionary(data => data.Key, data => data);
        }
        private static Dictionary<string, DeliveryData> _deliveryDataDict = new Dictionary<string, DeliveryData>();
        private static readonly Dictionary<string, DeliveryClient> _deliveryClientDict = new Dictionary<string, DeliveryClient>();
        /// <summary>
        /// Read and written by callers; it is only reset here, on domain reset.
        /// </summary>
        public static bool PreviousDeliveryResult { get; set; } = false;


        // Client
        /// <summary>
        /// 납품 의뢰자를 등록합니다.
        /// </summary>
        /// <param name="client"></param>
        public static void RegisterClient(DeliveryClient client)
        {
            // The first client registered under a key wins. Later registrations with the same key
            // are ignored with a warning.
            if (_deliveryClientDict.ContainsKey(client.Key))
            {
                Debug.LogWarning($"[납품] 이미 '{client.Key}' 키 값을 가진 의뢰자가 있습니다.");
                return;
            }

            _deliveryClientDict.Add(client.Key, client);
        }
        /// <summary>
        /// 납품 의뢰자의 등록을 해제합니다.
        /// </summary>
        /// <param name="client"></param>
        public static void UnregisterClient(DeliveryClient client)
        {
            // Removal is by key, so any client carrying the same Key removes the registered entry.
            if (!_deliveryClientDict.ContainsKey(client.Key))
            {
                Debug.LogWarning($"[납품] '{client.Key}' 키 값을 가진 의뢰자가 없습니다.");
                return;
            }

            _deliveryClientDict.Remove(client.Key);
        }


        // View
        /// <summary>
        /// <br/> #중요
        /// <br/> 퀘스트에서 직접 호출할 일은 없을겁니다.
        /// </summary>
        /// <param name="dataKey"></param>
        /// <param name="clientKey"></param>
        /// <param name="instantDelivery"></param>
        /// <param name="result"></param>
        public static void OpenDeliveryUI(string dataKey, string clientKey, bool instantDelivery, System.Action<bool> result = null)
        {
            if (!TryGetDeliveryData(dataKey, out var data))
            {
                return;
            }

            // Uses the asset's own requested item list. Call the overload below to pass a
            // different list.
            OpenDeliveryUI(data, data.OfferingList, clientKey, instantDelivery, result);
        }
        /// <summary>
        /// <br/> #중요
        /// <br/> 퀘스트에서 직접 호출할 일은 없을겁니다.
        /// </summary>
        /// <param name="data"></param>
        /// <param name="offeringList"></param>
        /// <param name="clientKey"></param>
        /// <param name="instantDelivery"></param>
        /// <param name="result"></param>
        public static void OpenDeliveryUI(DeliveryData data, ISlotItem[] offeringList, string clientKey, bool instantDelivery, System.Action<bool> result = null)
        {
            if (!TryGetDeliveryClient(clientKey, out var client))
            {
                return;
            }

            client.OpenDeliveryUI(data, offeringList, instantDelivery, result);

        }
        /// <summary>
        /// 전달받은 리스트를 인벤토리에 표시하고, 품목을 롤러를 작동하여 표시합니다.
        /// <br />
        /// <br /> #중요
        /// <br /> 노드 기반 대화에서는 Lua함수로 사용해야 합니다.
        /// </summary>
        /// <param name="dataKey"></param>
        public static void OpenDeliveryViewer(string dataKey)
        {
            if (!TryGetDeliveryData(dataKey, out var data))
            {
                return;
            }
            OpenDeliveryViewer(data, data.OfferingList);
        }

        /// <summary>
        /// 품목 리스트를 인벤토리에 표시하고, 품목을 롤러를 작동하여 표시합니다.
        /// <br />
        /// <br /> #중요
        /// <br /> 노드 기반 대화에서는 Lua함수로 사용해야 합니다.
        /// </summary>
        /// <param name="data"></param>
        /// <param name="offeringList"></param>
        public static void OpenDeliveryViewer(DeliveryData data, ISlotItem[] offeringList)
        {
            // A null client and null inventories make this viewer-only data, because IsViewerData
            // checks for a null UserInventory.
            var defaultUI = UIManager.GetRootUI("DefaultUI");
            defaultUI.Open("DeliveryViewer",
                new DeliveryUIData(null, data, offeringList, null, null, true)
            );
        }
        /// <summary>
        /// 클라이언트가 가진 품목이 인벤토리에 표시되지 않는 상태에서 품목 리스트를 롤러로 표시합니다.
        /// </summary>
        /// <param name="clientKey"></param>
        /// <param name="data"></param>
        /// <param name="offeringList"></param>
        public static void OpenDeliveryViewer(string clientKey, DeliveryData data, ISlotItem[] offeringList)
        {
            if (!TryGetDeliveryClient(clientKey, out var client))
            {
                return;
            }

            // Same as the overload above, but it fails silently with a warning when the client key
            // is not registered.
            var defaultUI = UIManager.GetRootUI("DefaultUI");
            defaultUI.Open("DeliveryViewer",
                new DeliveryUIData(client, data, offeringList, null, null, true)
            );
        }
        /// <summary>
        /// 롤러를 닫습니다.
        /// </summary>
        public static void CloseDeliveryViewer()
        {
            // Closes whatever is open on the DefaultUI root, not only the viewer.
            var defaultUI = UIManager.GetRootUI("DefaultUI");
            defaultUI.Close();
        }

        // Helper

        public static bool TryGetDeliveryData(string key, out DeliveryData data)
        {
            data = null;
            // A null or empty key is reported as missing instead of being passed to the
            // dictionary.
            if (string.IsNullOrEmpty(key) || !_deliveryDataDict.TryGetValue(key, out data))
            {
                Debug.LogWarning($"[납품] '{key}'를 키 값으로 가진 납품 데이터가 없습니다.");
                return false;
            }

            return true;
        }
        public static bool TryGetDeliveryClient(string key, out DeliveryClient client)
        {
            if (!_deliveryClientDict.TryGetValue(key, out client))
            {
                Debug.LogWarning($"[납품] '{key}'를 키 값으로 가진 납품 의뢰자가 없습니다.");
                return false;
            }

            return true;
        }


        /// <summary>
        /// 대화에서 호출하여 표시할 품목 리스트를 문자열로 준비할 수 있게 합니다.
        /// </summary>
        /// <param name="dataKey"></param>
        /// <param name="separator"></param>
        /// <param name="template"></param>
        /// <returns></returns>
        public static string OfferingDataToString(string dataKey, string separator, LocalizedString template)
        {
            if (!TryGetDeliveryData(dataKey, out var data))
            {
                // Returns null, not an empty string, when the data key is unknown.
                return null;
            }

            return DeliveryData.OfferingListToString(data.OfferingList, separator, template);
        }
        /// <summary>
        /// Exposed to Lua under this name. The template is built from a table name and an entry
        /// key, because a LocalizedString cannot be passed from Lua.
        /// </summary>
        [LuaMethod("DeliveryOfferingDataToString")]
        private static string OfferingDataToStringForLua(string dataKey, string separator, string templateTable, string templateKey)
        {
            if (!TryGetDeliveryData(dataKey, out var data))
            {
                return null;
            }
            var template = new LocalizedString(templateTable, templateKey);
            return DeliveryData.OfferingListToString(data.OfferingList, separator, template);
        }
    }
}

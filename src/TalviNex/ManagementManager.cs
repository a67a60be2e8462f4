/*
 * Keeps static lookup tables of management data assets and registered manageable objects, keyed by
 * their Key strings. The data table is rebuilt from Resources when Unity initializes its
 * subsystems. The object table is filled only by the obsolete register and unregister methods.
 * OpenManagementUI looks up the data by key and opens the "NewDelivery" screen on the "DefaultUI"
 * root. It passes the target, the inventory with identifier 1 and the last coroutine given to
 * SetManagementSuccessEffect.
 */
using Opsive.UltimateInventorySystem.Core;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace TalviNex
{
    /// <summary>
    /// 관리 매니저 관리 클래스
    /// </summary>
    public static class ManagementManager
    {
        /// <summary>
        /// Unity calls this at subsystem registration, before any scene loads. Both tables are
        /// therefore emptied and reloaded at the start of each run, even when static state survives
        /// between play sessions.
        /// </summary>
        [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.SubsystemRegistration)]
        private static void DomainReset()
        {
            _managementDataDict.Clear();
            _mangeableObjectDict.Clear();

            // 모든 관리 데이터 추출
            void LoadManagementData()
            {
                // Only ManagementData assets under the "ManagementData/" Resources folder are
                // loaded.
                foreach (ManagementData data in Resources.LoadAll<ManagementData>("ManagementData/"))
                {
                    // When two assets share a key, the first one loaded is kept and each later one
                    // is skipped with a warning.
                    if (_managementDataDict.ContainsKey(data.Key))
                    {
                        Debug.LogWarning($"[관리] 중복된 납품 데이터 키가 있습니다! ({data.Key})");
                        continue;
                    }

                    _managementDataDict.Add(data.Key, data);
                }
            }

            LoadManagementData();
        }

        private static readonly Dictionary<string, ManagementData> _managementDataDict = new();
        private static readonly Dictionary<string, IManageable> _mangeableObjectDict = new();

        [Obsolete]
        public static void RegisterMangeableObject(IManageable manageableObject)
        {
            // A second object with an existing key is rejected, so the first registration stays in
            // place.
            if (_mangeableObjectDict.ContainsKey(manageableObject.Key))
            {
                Debug.LogWarning($"[관리] 이미 '{manageableObject.Key}' 키 값을 가진 의뢰자가 있습니다.");
                return;
            }

            _mangeableObjectDict.Add(manageableObject.Key, manageableObject);
        }

        [Obsolete]
        public static void UnregisterMangeableObject(IManageable manageableObject)
        {
            // Removal goes by the object's key alone, so any object with the same key removes the
            // registered one.
            if (!_mangeableObjectDict.ContainsKey(manageableObject.Key))
            {
                Debug.LogWarning($"[관리] '{manageableObject.Key}' 키 값을 가진 의뢰자가 없습니다.");
                return;
            }

            _mangeableObjectDict.Remove(manageableObject.Key);
        }

        /// <summary>
        /// 관리 데이터를 가져오는 메소드
        /// </summary>
        public static bool TryGetManagementData(string key, out ManagementData data)
        {
            // On a miss, data is left null and a warning is logged, so callers only need to check
            // the return value.
            if (!_managementDataDict.TryGetValue(key, out data))
            {
                Debug.LogWarning($"[관리] '{key}'를 키 값으로 가진 관리 데이터가 없습니다.");
                return false;
            }

            return true;
        }

        public static bool TryGetManageableObject(string key, out IManageable manageableObject)
        {
            if (!_mangeableObjectDict.TryGetValue(key, out manageableObject))
            {
                Debug.LogWarning($"[관리] '{key}'를 키 값으로 가진 관리 물품이 없습니다.");
                return false;
            }

            return true;
        }

        /// <summary>
        /// 관리 UI 여는 메소드
        /// </summary>
        [Obsolete]
        public static void OpenManagementUI(string dataKey, string manageableObjectKey)
        {
            if (!TryGetManagementData(dataKey, out ManagementData data))
                return;

            OpenManagementUI(data, manageableObjectKey);
        }
        
        /// <summary>
        /// 관리 UI 여는 메소드
        /// </summary>
        public static void OpenManagementUI(string dataKey, IManageable manageableObject, Action<bool> result = null)
        {
            if (!TryGetManagementData(dataKey, out ManagementData data))
                return;

            // The effect coroutine is read when this call runs, so SetManagementSuccessEffect must
            // be called first for its sequence to be used. The result callback is stored as the UI
            // data's ExitCallback.
            UIManager.GetRootUI("DefaultUI").Open("NewDelivery",
                new BroomStickManagementUIData(data, manageableObject,
                    InventorySystemManager.GetInventoryIdentifier(1u).Inventory,
                    _managementEffectSequenceCoroutine) { ExitCallback = result }
            );
        }

        /// <summary>
        /// Shared by every later OpenManagementUI call until it is replaced. It stays null until
        /// SetManagementSuccessEffect is called.
        /// </summary>
        private static IEnumerator _managementEffectSequenceCoroutine;
        
        public static void SetManagementSuccessEffect
        (
            IEnumerator effectSequenceCoroutine
        ) 
        { 
            // Each call replaces the previous coroutine, and UIs that are already open keep the
            // one they were given.
            _managementEffectSequenceCoroutine = effectSequenceCoroutine;
        }

        /// <summary>
        /// 관리 UI 여는 메소드
        /// </summary>
        [Obsolete]
        public static void OpenManagementUI(ManagementData data, string manageableObjectKey)
        {
            // A target must have been registered under this key first. Otherwise the call logs a
            // warning and opens nothing.
            if (!TryGetManageableObject(manageableObjectKey, out IManageable target))
                return;

            UIManager.GetRootUI("DefaultUI").Open("NewDelivery", 
                new ManagementUIData(data, target, InventorySystemManager.GetInventoryIdentifier(1u).Inventory));
        }
    }
}

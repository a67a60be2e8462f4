/*
 * Tracks which shared gate keys have been unlocked and how many times each full key has been used,
 * held on a single component instance. UpdateData adds a shared key to the unlock list and bumps
 * the full key's count. GetUseCount and IsUnlocked read those collections back. Every static
 * method goes through Instance, so a component must have run Awake first.
 */
using System.Collections.Generic;
using UnityEngine;


namespace TalviNex
{
    public class GateUsageDataHandler : MonoBehaviour
    {
        // ──────────────────────────────────────────────
        // ✅ Singleton 패턴
        // ──────────────────────────────────────────────
        private static GateUsageDataHandler _instance;
        public static GateUsageDataHandler Instance => _instance;
        
        // 레벨에서 사용한 Door, jump using count
        internal List<string>               _unlockedGateList = new List<string>();
        internal Dictionary<string, int>    _useCountData     = new Dictionary<string, int>();

        // ──────────────────────────────────────────────
        // ✅ 생명주기 관리
        // ──────────────────────────────────────────────

        void Awake()
        {
            // 중복 생성 방지
            if (_instance)
            {
                // A later component destroys its own GameObject, so the first instance and its
                // data stay in place.
                Destroy(gameObject);
                return;
            }
            _instance = this;
        }

        /// <summary>
        /// Only the registered instance clears Instance, so a destroyed duplicate leaves it set.
        /// </summary>
        void OnDestroy()
        {
            // 파괴 시 Instance 해제
            if (_instance == this) _instance = null;
        }


        // gate 사용시에 사용 횟수 체크해서 저장
        public static void UpdateData(string sharedKey, string fullKey)
        {
            // The check keeps each shared key in the list just once.
            if (!IsUnlocked(sharedKey))
            {
                Instance._unlockedGateList.Add(sharedKey);
            }

            // The first call with a full key stores 1, and a second call makes it 2.
            if (Instance._useCountData.ContainsKey(fullKey))
            {
                Instance._useCountData[fullKey]++;
            }
            else
            {
                Instance._useCountData.Add(fullKey, 1);
            }
        }


        public static int GetUseCount(string fullKey)
        {
            if (Instance._useCountData.TryGetValue(fullKey, out int count))
            {
                return count;    
            }
            // A full key never passed to UpdateData counts as 0.
            return 0;
        }
        
        public static bool IsUnlocked(string sharedKey)
        {
            return Instance._unlockedGateList.Contains(sharedKey);
        }
    }
}

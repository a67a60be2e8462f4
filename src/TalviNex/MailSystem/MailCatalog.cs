using NaughtyAttributes;
using PixelCrushers.DialogueSystem;
using UnityEngine;

namespace TalviNex.MailSystem
{
    [System.Serializable]
    public class MailCatalog
    {
        /// <summary>
        /// Keeps values saved under the old "_id" name loading into this property; removing it
        /// drops existing IDs.
        /// </summary>
        [field: SerializeField, ReadOnly, HideInInspector, UnityEngine.Serialization.FormerlySerializedAs("_id")]
        public string ID { get; internal set; }
        /// <summary>
        /// For example, ID "Welcome" gives "Mails/Welcome.asset".
        /// </summary>
        public string MailAssetAddress { get { return $"Mails/{ID}.asset"; } }

        public string LuaCondition; // Lua 로 평가하기 적합한 보상의 조건이,  Lua로 우편을 보낼 수 있는지 여부를 평가합니다.
        [ReadOnly]
        public bool IsMigration; // MailMigrationTask 에 의해 자동으로 추가된 우편인지 여부.

        private const string FRIENDSHIP_REWARD_MAIL_PREFIX = "FriendshipRewardMail_";
        /// <summary>
        /// 해당 우편이 FriendshipRewardMailCatalog.cs 에 의해서 관리되는 값인지 여부
        /// </summary>
        public bool IsFriendshipReward { get { return ID.Contains(FRIENDSHIP_REWARD_MAIL_PREFIX); } }

        public MailCatalog(string id)
        {
            ID = id;
        }

        // 우편의 조건을 확인하고 판단합니다.
        public bool CheckLuaCondition()
        {
            // A null or empty condition blocks sending rather than allowing it unconditionally.
            if (string.IsNullOrEmpty(LuaCondition))
            {
                Debug.LogWarning($"[우편 시스템] {ID} 우편의 조건이 설정되지 않아 발신 조건을 만족하지 못한 것으로 처리합니다.");
                return false;
            }

            return Lua.IsTrue(LuaCondition);
        }
    }
}

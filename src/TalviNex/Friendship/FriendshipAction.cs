using System;
using UnityEngine;

namespace TalviNex.Friendship
{
    /// <summary>
    /// One configured action. A lookup string matches it by either its editor ID or its display
    /// name.
    /// </summary>
    [System.Serializable]
    public class FriendshipAction : IEquatable<string>
    {
        [field: SerializeField]
        public string Name { get; private set; }

        [SerializeField]
        private string _id;

        /// <summary>
        ///     에디터에서 설정한 ID. 에디터에서 액션을 식별하기 위한 용도로만 사용됩니다.
        /// </summary>
        public string Editor_ID => _id;
        
        [field: SerializeField]
        public int Point { get; private set; }

        /// <summary>
        ///     하루동안 수행할 수 있는 허용량입니다.
        ///     -1이면 무한정으로 수행할 수 있습니다.
        /// </summary>
        [field: SerializeField]
        public int MaxPerformAllowance { get; private set; } = -1;

        /// <summary>
        /// Either field can match, so an ID equal to another action's name matches both. Lookups
        /// take the first hit in list order.
        /// </summary>
        public bool Equals(string nameOrID)
        {
            return _id.Equals(nameOrID) || Name.Equals(nameOrID);
        }
    }
}

using UnityEngine;

namespace TalviNex.Core.ContentDatabase
{
    /// <summary>
    /// Non-generic base, so tables with different key types can expose one IEnumerable of these.
    /// </summary>
    public abstract class ReformabilityTableData
    {
        /// <summary>
        ///     짝의 결정을 가진 키가 리폼이 가능한지를 결정합니다.
        /// </summary>
        [field: SerializeField]
        public bool IsReformable { get; protected set; }
    }


    /// <summary>
    /// Adds the key the flag applies to. Each table chooses its own key type.
    /// </summary>
    public abstract class ReformabilityTableData<T> : ReformabilityTableData
    {
        public abstract T Key { get; }
    }
}

using UnityEngine;

namespace TalviNex.Core.ContentDatabase
{
    /// <summary>
    /// Base for one reform outcome.
    /// </summary>
    public abstract class ReformVariationInfo
    {
        /// <summary>
        ///     완료된 리폼 결과에 바인드된 아이템의 키입니다.
        /// </summary>
        public abstract uint VariationItemKey { get; }
    }
}

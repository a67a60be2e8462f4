using UnityEngine;

namespace TalviNex.Core.ContentDatabase
{
    /// <summary>
    /// 일반적인 Validation 어트리뷰트
    /// value가 string이어야 하며, 드롭다운에서 CreatureIDs가 표시됨, CreatureIDTableAsset에 없는 ID가 입력된다면
    /// 빨간색으로 표시됨
    /// </summary>
    public class CreatureIDAttribute : PropertyAttribute
    {
        /// <summary>
        /// The flag is read by the attribute's drawer.
        /// </summary>
        public bool IsAllowedToModify {get; private set;}
        
        public CreatureIDAttribute(bool isAllowedToModify = true)
        {
            IsAllowedToModify = isAllowedToModify;
        }
    }
}

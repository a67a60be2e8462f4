using UnityEngine;

namespace TalviNex.Core.ContentDatabase
{
    /// <summary>
    /// # CreatureIDTableAsset
    /// 프로젝트 전역에 존재하는 피스, 장식품의 ID가 담긴 테이블
    /// 최초 생성 후 프로젝트 내의 스크립트에서 Read Only Access만 가능
    /// </summary>
    [CreateAssetMenu(menuName = "TalviNex/콘텐츠 테이블/CreatureIDTable")]
    public class CreatureIDTableAsset : ContentTableBase
    {
        #region Serialized Fields
        
        /// <summary>
        /// Editor-authored ID list. CreatureIDAttribute fields use it for their dropdown and
        /// validation.
        /// </summary>
        [SerializeField]
        private string[] _creatureIDs;
        #endregion
        
        #region Public Fields 
        public string[] CreatureIDs => _creatureIDs;
        #endregion
    }
}

using System.Collections.Generic;
using System.Linq;
using TalviNex.Cat;
using NaughtyAttributes;
using UnityEngine;

namespace TalviNex.Core.ContentDatabase
{
    [CreateAssetMenu(menuName = "TalviNex/콘텐츠 테이블/CatDataTable")]
    public class CatDataTable : ContentTableBase
    {
        /// <summary>
        /// 마을 존 셋업
        /// </summary>
        public enum VillageZone { A, B, C }

        /// <summary>
        /// 가중치가 있는 고양이 데이터
        /// CalculatedWeight는 전체 가중치 합 대비 비율
        /// </summary>
        [System.Serializable]
        public class CatDataAssetWithWeight
        {
            public VillageZone VillageZone;
            [AllowNesting, ReadOnly]
            public string Name;
            public CatDataAsset CatDataAsset;
            public float Weight;

            [AllowNesting, ReadOnly]
            public float CalculatedWeight;
        }

        // 마을 언락 여부를 나타내는 글로벌 변수 아이디 값
        [SerializeField, GlobalVariableSelector(GlobalVariableData.Type.Boolean)] private int _isVillageAUnlockedCheckID;
        [SerializeField, GlobalVariableSelector(GlobalVariableData.Type.Boolean)] private int _isVillageBUnlockedCheckID;
        [SerializeField, GlobalVariableSelector(GlobalVariableData.Type.Boolean)] private int _isVillageCUnlockedCheckID;

        [SerializeField]
        private List<CatDataAssetWithWeight> _catDataList;

        public bool IsVillageAUnlocked => GlobalVariable.Get<bool>(_isVillageAUnlockedCheckID);
        public bool IsVillageBUnlocked => GlobalVariable.Get<bool>(_isVillageBUnlockedCheckID);
        public bool IsVillageCUnlocked => GlobalVariable.Get<bool>(_isVillageCUnlockedCheckID);

        public IReadOnlyList<CatDataAssetWithWeight> CatDataList => _catDataList;

        /// <summary>
        /// Runs only in the editor, so Name and CalculatedWeight are whatever was last saved and
        /// are not recomputed at runtime.
        /// </summary>
        private void OnValidate()
        {
            // 전체 가중치 합 대비 비율을 계산하고, 이름을 에셋 ID로 갱신한다.
            float totalWeight = _catDataList.Select(x => x.Weight).Sum();
            foreach (var catData in _catDataList)
            {
                // This throws if any entry has no CatDataAsset assigned.
                catData.Name = catData.CatDataAsset.ID;
                catData.CalculatedWeight = catData.Weight / totalWeight;
            }
        }

        /// <summary>
        /// 현재 언락된 마을의 CatDataAsset 목록을 반환.
        /// </summary>
        /// <returns>CatDataTable.CatDataAssetWithWeight 목록</returns>
        public List<CatDataTable.CatDataAssetWithWeight> GetUnlockedCatDataAssetList()
        {
            // Returns a new list each call; entries are shared references, and CalculatedWeight is
            // relative to the full list, not just the unlocked subset.
            return _catDataList.FindAll(x => IsVillageUnlocked(x.VillageZone));
        }

        /// <summary>
        /// 열람 처리가 된 마을 존인 지 여부에 대한 판단 메서드
        /// </summary>
        /// <param name="villageZone">마을 존 enum이 정해진 상수 값</param>
        /// <returns>열람처리 여부</returns>
        private bool IsVillageUnlocked(CatDataTable.VillageZone villageZone)
        {
            // An unlisted enum value counts as locked.
            return villageZone switch
            {
                VillageZone.A => IsVillageAUnlocked,
                VillageZone.B => IsVillageBUnlocked,
                VillageZone.C => IsVillageCUnlocked,
                _ => false
            };
        }

        /// <summary>
        /// 테이블의 고양이 Name에 따른 
        /// 고양이 실제 애셋 데이터(ScriptableObject)를 반환
        /// </summary>
        /// <param name="id">고양이 데이터 실제 ID값</param>
        /// <returns>검색한 에셋 데이터</returns>
        public CatDataAsset GetCatDataAsset(string id)
        {
            // A null or empty id returns null without logging, unlike an unmatched id.
            if (string.IsNullOrEmpty(id))
            {
                return null;
            }

            // Matched against Name, which OnValidate copies from the asset ID, so it stays stale
            // until the asset is validated again; if there are duplicates the first one wins.
            var foundData = _catDataList.Find(x => x.Name == id);

            if (foundData == null)
            {
                Debug.LogError($"[{nameof(CatDataTable)}] {id} 와 일치하는 고양이 데이터가 존재하지 않습니다.");
                return null;
            }

            return foundData.CatDataAsset;
        }
    }
}

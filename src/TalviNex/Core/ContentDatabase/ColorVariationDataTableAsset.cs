using System.Collections.Generic;
using UnityEngine;

namespace TalviNex.Core.ContentDatabase
{
    [System.Serializable] // InventorySetting hostElement으로 사용하기 위해 추가합니다.
    public class ColorVariationData
    {
        public ColorVariationData(Color representativeColor, Material paletteMaterial)
        {
            RepresentativeColor = representativeColor;
            PaletteMaterial = paletteMaterial;

        }
        public Color RepresentativeColor = Color.white; // 대표 색상
        public Material PaletteMaterial;    
    }
    
    [System.Serializable]
    public class ColorVariationDictionary : SerializableDictionary<string, ColorVariationData>
    {
    }
    
    public class ColorVariationDataTableAsset : ContentTableBase
    {
        #region Serialized Fields
        [SerializeField] 
        private ColorVariationDictionary _gridBuildingPropColorVariationDictionary = new();

        [SerializeField] 
        private ColorVariationDictionary _broomstickColorVariationDictionary = new();
        #endregion
        
#if UNITY_EDITOR
        private const string COLOR_LOCALIZED_STRING_COLLECTION_NAME = "Color";
#endif

        #region Public Properties
        public IReadOnlyDictionary<string, ColorVariationData> GridBuildingPropColorVariationDictionary =>
            _gridBuildingPropColorVariationDictionary;

        public IReadOnlyDictionary<string, ColorVariationData> BroomstickPropColorVariationDictionary =>
            _broomstickColorVariationDictionary;
        #endregion
        
        #region Query Functions
        public bool IsRegistered(ColorVariationType type, string key)
        {
            if (!TryGetAppropriateDictionary(type, out var dictionary))
            {
                return false;
            }
            
            return key != null && dictionary.ContainsKey(key);
        }

        public bool TryGetColorVariationData(string key, ColorVariationType type, out ColorVariationData data)
        {
            if (!TryGetAppropriateDictionary(type, out var dictionary))
            {
                data = null;
                return false;
            }
            
            return dictionary.TryGetValue(key, out data);
        }
        #endregion
        
        #region Private Functions
        private bool TryGetAppropriateDictionary(ColorVariationType type, out ColorVariationDictionary dictionary)
        {
            switch (type)
            {
                case ColorVariationType.GridBuildingProp:
                    dictionary = _gridBuildingPropColorVariationDictionary;
                    return true;
                case ColorVariationType.Broomstick:
                    dictionary = _broomstickColorVariationDictionary;
                    return true;
                default:
                    Debug.LogError("[색상 바리에이션 테이블] 입력받은 타입은 존재하지 않는 타입입니다.");
                    dictionary = null;
                    return false;
            }
        }
        #endregion
    }
}

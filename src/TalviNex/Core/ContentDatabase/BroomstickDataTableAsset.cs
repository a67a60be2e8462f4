using System.Collections.Generic;
using System.Linq;
using NaughtyAttributes;
using Opsive.UltimateInventorySystem.Core;
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.Serialization;

namespace TalviNex.Core.ContentDatabase
{
    /// <summary>
    /// 빗자루 등급에 대한 데이터
    /// </summary>
    [System.Serializable]
    public class BroomstickGradeRecord
    {
        /// <summary> 기준 가격 </summary>
        [field: SerializeField, Label("기준 가격"), AllowNesting]
        public int BasePrice { get; internal set; }

        /// <summary> 희귀도 </summary>
        [field: SerializeField, Label("희귀도"), AllowNesting]
        public float RarityRatio { get; internal set; } = 1.0f;
    }

    /// <summary>
    /// 빗자루 타입에 대한 데이터
    /// </summary>
    [System.Serializable]
    public class BroomstickStatProfile
    {
        /// <summary> 현지화 된 이름 </summary>
        [field: SerializeField, Label("현지화 이름")]
        public LocalizedString NameString { get; internal set; }

        [field: SerializeField, Label("기본 속도"), AllowNesting]
        public float MoveSpeed { get; internal set; }

        [field: SerializeField, Label("가속 속도"), AllowNesting]
        public float BoostSpeed { get; internal set; }

        [field: SerializeField, Label("출발 가속 시간"), AllowNesting]
        public float DepartureAccelTime { get; internal set; }

        [field: SerializeField, Label("제동력"), AllowNesting]
        public float BrakeDrag { get; internal set; }

        [field: SerializeField, Label("최대 내구도"), AllowNesting]
        public float MaxDurability { get; internal set; }

        [field: SerializeField, Label("수리 효율"), AllowNesting]
        public float RepairEfficiency { get; internal set; }

        [field: SerializeField, Label("마찰력"), AllowNesting]
        public float Drag { get; internal set; } = 1.5f;

        [field: SerializeField, Label("가격 배수"), AllowNesting]
        public float PriceMultiplier { get; internal set; } = 1.0f;
    }

    [System.Serializable]
    public class BroomstickPriceTable : SerializableDictionary<BroomstickGrade, BroomstickGradeRecord>
    {
    }

    [System.Serializable]
    public class BroomstickStatProfileTable : SerializableDictionary<BroomstickType, BroomstickStatProfile>
    {
    }
    
    [System.Serializable]
    public class BroomstickMountAnimatorTable : SerializableDictionary<BroomstickGrade, GameObject>
    {
    }


    /// <summary>
    /// 빗자루에 관한 데이터를 저장하는 에셋입니다.
    /// </summary>
    public class BroomstickDataTableAsset : ContentTableBase
    {
        /// <summary>
        /// These names are for editor lookups of serialized properties; renaming a field without
        /// updating its constant breaks those lookups.
        /// </summary>
        public const string NAMEOF_BROOMSTICK_PRICE_TABLE = nameof(_priceTable);
        public const string NAMEOF_BREAKDOWN_COLOR = nameof(_breakdownColor);
        /// <summary>
        /// Auto-property fields serialize under the compiler's backing-field name, so editor code
        /// that finds this property by name needs this exact string.
        /// </summary>
        public const string NAMEOF_COLOR_REFORM_PRICE_MULTIPLIER = "<" + nameof(ColorReformPriceMultiplier) + ">k__BackingField";
        public const string NAMEOF_STAT_PROFILE_TABLE = nameof(_statProfileTable);
        public const string NAMEOF_NORMAL_MOUNT_ANIMATOR_PREFAB = nameof(_normalMountAnimatorPrefab);

        [SerializeField] private BroomstickPriceTable _priceTable;

        [SerializeField] private Color _breakdownColor;

        [SerializeField] private BroomstickStatProfileTable _statProfileTable;

        /// <summary> 윈드 라이더, 윈드 드리머 전용 플레이어 애니메이터 프리팹 </summary>
        [SerializeField, FormerlySerializedAs("_normalMountAnimator")]
        private GameObject _normalMountAnimatorPrefab;

        /// <summary> 레시피로 색상을 바꾼 빗자루가 일반 가격에서 얼마나 추가 가격이 발생될 지 정하는 곱연산 수치입니다. </summary>
        [field: SerializeField]
        public float ColorReformPriceMultiplier { get; private set; } = 1.0f;

        /// <summary>
        /// Not serialized; filled lazily on the first EvaluatePrice call and reused afterwards.
        /// </summary>
        private BroomstickThemeDataTableAsset _cachedThemeTable;
        private BroomstickColorReformTableAsset _cachedColorReformTable;


        /// <summary> 모든 등급 희귀도 비율의 합. </summary>
        public float GradeRarityRatioSum => _priceTable.Values.Sum(x => x.RarityRatio);

        /// <summary> Breakdown 효과 적용 색상 </summary>
        public Color BreakdownColor => _breakdownColor;

        /// <summary> 윈드 라이더, 윈드 드리머 전용 플레이어 애니메이터 프리팹 </summary>
        public GameObject NormalMountAnimatorPrefab => _normalMountAnimatorPrefab;


        /// <summary> 해당 등급에 대한 데이터를 가져옵니다. </summary>
        /// <param name="grade">등급</param>
        /// <returns>가져온 데이터</returns>
        public bool TryGetGradeRecord(BroomstickGrade grade, out BroomstickGradeRecord record)
        {
            return _priceTable.TryGetValue(grade, out record);
        }

        /// <summary> 해당 등급의 "기준 가격"을 가져옵니다. </summary>
        /// <param name="grade">등급</param>
        /// <returns>등급의 기준 가격</returns>
        public int GetGradePrice(BroomstickGrade grade)
        {
            // A missing grade prices as 0, so the item still gets its theme offset in
            // EvaluatePrice rather than failing.
            if (!TryGetGradeRecord(grade, out var record))
            {
                return 0;
            }

            return record.BasePrice;
        }

        /// <summary> 해당 등급의 "희귀도"를 가져옵니다. </summary>
        /// <param name="grade">등급</param>
        /// <returns>등급의 희귀도</returns>
        public float GetGradeRarityRatio(BroomstickGrade grade)
        {
            // A missing grade counts as rarity 0, which removes it from any weighted pick that
            // uses these ratios.
            if (!TryGetGradeRecord(grade, out var record))
            {
                return 0;
            }

            return record.RarityRatio;
        }

        /// <summary>
        /// 해당 키의 테마가 속한 등급의 "희귀도"를 반환한다.
        /// </summary>
        /// <param name="key">테마 키</param>
        public float GetThemeRarityRatio(string key)
        {
            // Unlike EvaluatePrice, this fetches the theme table on every call instead of using
            // the cached field.
            var broomstickThemeTable = ContentTableBase.GetTable<BroomstickThemeDataTableAsset>();

            if (!broomstickThemeTable.LookupTable.TryGetValue(key, out var themeRecord))
            {
                Debug.LogWarning($"[{nameof(BroomstickThemeDataTableAsset)}] key='{key}'의 테마 데이터가 없습니다.");
                return 0.0f;
            }

            if (!TryGetGradeRecord(themeRecord.Grade, out var gradeRecord))
            {
                Debug.LogWarning(
                    $"[{nameof(BroomstickThemeDataTableAsset)}] key='{key}'의 등급 데이터가 없습니다. (rarity='{themeRecord.Grade}')");
                return 0.0f;
            }

            return gradeRecord.RarityRatio;
        }

        /// <summary> 해당 타입에 대한 데이터를 가져옵니다. </summary>
        /// <param name="type">타입</param>
        /// <returns>가져온 데이터</returns>
        public bool TryGetStatRecord(BroomstickType type, out BroomstickStatProfile record)
        {
            return _statProfileTable.TryGetValue(type, out record);
        }

        /// <summary> 해당 타입의 "가격 배수" 계수를 가져옵니다. </summary>
        /// <param name="type">타입</param>
        /// <returns>타입의 가격 배수 계수</returns>
        public float GetTypePriceMultiplier(BroomstickType type)
        {
            // A missing type falls back to 1.0 so the grade price passes through unchanged.
            if (!TryGetStatRecord(type, out var record))
            {
                return 1.0f;
            }

            return record.PriceMultiplier;
        }

        /// <summary> 가격을 10 단위로 반올림합니다. </summary>
        public int RoundPrice(float preCalculatedPrice)
        {
            // Mathf.RoundToInt rounds halves to the even integer: 125 becomes 12.5, rounds to 12,
            // and gives 120, while 135 gives 140.
            return (Mathf.RoundToInt(preCalculatedPrice / 10) * 10);
        }


        /// <summary> 아이템 정보를 바탕으로 가격을 계산합니다. </summary>
        public int EvaluatePrice(ItemDefinition itemDefinition)
        {
            if (!itemDefinition || !itemDefinition.Category)
            {
                return 0;
            }

            // Matched by category name suffix, so any category whose name ends in "Broomstick" is
            // priced here.
            if (!itemDefinition.Category.name.EndsWith("Broomstick"))
            {
                // 빗자루 카테고리가 아니라면 판단은 여기서 끝난다.
                return 0;
            }

            // All three attributes are required; if any one is missing the price is 0.
            if (!itemDefinition.TryGetAttributeValue("Theme", out string theme, true) ||
                !itemDefinition.TryGetAttributeValue("Grade", out BroomstickGrade grade, true) ||
                !itemDefinition.TryGetAttributeValue("Type", out BroomstickType type, true))
            {
                // 아이템의 가격 산출 판단 요인에 해당하는 Attribute가 없음
                return 0;
            }

            // Special grade is checked before the tables load, so Special items never trigger a
            // table lookup.
            if (grade == BroomstickGrade.Special)
            {
                // Key, Value 테이블 밖에서 가격 지정되며, 잘못된 가격을 방지하기 위해 연산을 중단한다.
                return 0;
            }

            if (!_cachedThemeTable)
            {
                _cachedThemeTable = ContentDatabaseHandler.GetTable<BroomstickThemeDataTableAsset>();
            }

            if (!_cachedColorReformTable)
            {
                _cachedColorReformTable = ContentDatabaseHandler.GetTable<BroomstickColorReformTableAsset>();
            }

            // An unknown theme gives 0 rather than a price without the offset.
            if (!_cachedThemeTable.LookupTable.TryGetValue(theme, out var themeRecord))
            {
                return 0;
            }

            // Worked example: base 1000 × type 1.2 = 1200, × color reform 1.5 = 1800, + offset 35
            // = 1835, which rounds to 1840.
            float calculatedPrice = GetGradePrice(grade) * GetTypePriceMultiplier(type);

            // The multiplier applies only to recolored variants, meaning items registered in the
            // reform table that are not the source item.
            if (_cachedColorReformTable.IsRegistered(itemDefinition.ID) &&
                !_cachedColorReformTable.IsSourceItem(itemDefinition.ID))
            {
                calculatedPrice *= ColorReformPriceMultiplier;
            }

            // The offset is added after the multipliers, so it is never scaled by them.
            calculatedPrice += themeRecord.PriceOffset;

            return RoundPrice(calculatedPrice);
        }
    }


    [System.Serializable]
    public class BroomstickThemeDataColumns
    {
        // 혹시 몰라 이전 버전 마이그레이션을 위해 이렇게 해놓은 거임
        [FormerlySerializedAs("Key")]
        [SerializeField]
        internal string _key;
        /// <summary>
        /// The "Key" rename keeps data serialized before it was renamed to _key.
        /// </summary>
        public string Key => _key;

        [field: SerializeField, Tooltip("테마의 실제 콘텐츠 이름을 나타냅니다.")]
        public LocalizedString NameString { get; internal set; }

        [field: SerializeField, Tooltip("빗자루 데이터 테이블에서 설정 된 등급을 지정합니다.")]
        public BroomstickGrade Grade { get; internal set; }

        [field: SerializeField, Tooltip("해당 테마에 속한 빗자루의 상점 가격에 영향을 주는 추가 가격의 수치를 지정합니다.")]
        public int PriceOffset { get; private set; }
    }


    /// <summary>
    /// 빗자루 테마에 대한 ScriptableObject
    /// </summary>
    public class BroomstickThemeDataTableAsset : ContentTableBase, IUniqueKeyTable<string, BroomstickThemeDataColumns>, ISerializationCallbackReceiver
    {
        /// <summary>
        /// Hidden because it is rebuilt from _values on every serialize; editing it by hand has no
        /// lasting effect.
        /// </summary>
        [SerializeField, HideInInspector] private List<string> _keys;
        [SerializeField] private List<BroomstickThemeDataColumns> _values = new();
        private Dictionary<string, BroomstickThemeDataColumns> _lookupTable;

        public Dictionary<string, BroomstickThemeDataColumns> LookupTable
        {
            get
            {
                // An empty dictionary is also rebuilt, so a table with no entries rebuilds on
                // every access.
                if (_lookupTable == null || _lookupTable.Count <= 0)
                {
                    UpdateLookupTable();
                }

                return _lookupTable;
            }
        }


        public IReadOnlyCollection<string> Keys => _keys;

        public IReadOnlyCollection<BroomstickThemeDataColumns> Values => _values;

        public bool IsRegistered(string themeName)
        {
            return LookupTable.ContainsKey(themeName);
        }

        /// <summary> 직렬화 전에 값 목록으로부터 키 목록을 갱신하는 콜백 함수. </summary>
        public void OnBeforeSerialize()
        {
            // keys를 셋업하기 위한 부분
            if (_keys == null)
            {
                _keys = new List<string>();
            }

            _keys.Clear();
            for (int i = 0; i < _values.Count; i++)
            {
                if (_values[i] == null)
                {
                    // An empty key is kept for a null value so that _keys stays index-aligned with
                    // _values.
                    _keys.Add(string.Empty);
                    continue;
                }

                _keys.Add(_values[i].Key);
            }
        }

        /// <summary> 역직렬화 후에 룩업 테이블을 갱신하는 콜백 함수. </summary>
        public void OnAfterDeserialize()
        {
            UpdateLookupTable();
        }

        private void UpdateLookupTable()
        {
            if (_lookupTable == null)
            {
                _lookupTable = new Dictionary<string, BroomstickThemeDataColumns>();
            }

            _lookupTable.Clear();

            // Bounded by both lists, so a length mismatch silently drops the trailing entries.
            for (int i = 0; i < _keys.Count && i < _values.Count; i++)
            {
                // On duplicate keys the first entry wins and later ones are ignored.
                if (!_lookupTable.ContainsKey(_keys[i]))
                    _lookupTable[_keys[i]] = _values[i];
            }
        }
    }
}

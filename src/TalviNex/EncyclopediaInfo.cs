/*
 * Serves as the abstract base for encyclopedia page assets. It holds a priority, a task container,
 * a notification icon, global variable IDs for reward receipt and unlock count, a maximum unlock
 * count and a level theme. Subclasses supply PageType and may override DataIdentifier and
 * LocalizedName.
 */
using TalviNex.Utility.Attribute;
using UnityEngine;
using ReadOnlyAttribute = TalviNex.Utility.Attribute.ReadOnlyAttribute;
using TalviNex.LevelTheme;
using Task = TalviNex.Task;

namespace TalviNex
{
    public abstract class EncyclopediaInfo : ScriptableObject, ITaskContainerUser<EncyclopediaTask>, IEncyclopediaPage
    {
        [Header("공통 정보")]
        public int Priority;
        public abstract EncyclopediaPageType PageType { get; }

        [SerializeField]
        private TaskContainer<EncyclopediaTask> _taskContainer;
        public TaskContainer<EncyclopediaTask> Container => _taskContainer;
        

        [Tooltip("도감 등록 알림에 뜰 아이콘")]
        public Sprite NotificationIcon;

        /// <summary>
        /// This property stores the ID of an Int global variable, not whether the reward was
        /// received.
        /// </summary>
        [field: SerializeField]
        [field: GlobalVariableSelector(GlobalVariableData.Type.Int)]
        [field: Header("달성 보상 수령 여부 저장 변수(Int 타입 GlobalVariable만 사용 가능)")]
        public int AchievementRewardReceived { get; private set; }

        [SerializeField]
        [GlobalVariableSelector(GlobalVariableData.Type.Int)]
        [Header("해금 횟수 저장 변수(Int 타입 GlobalVariable만 사용 가능)")]
        private int _unlockCountVariableId;

        public int UnlockCount
        {
            // A variable ID of 0 or less means no variable is assigned. Reading then gives 0, and
            // any write is dropped, so the count is not stored.
            get => _unlockCountVariableId > 0 ? GlobalVariable.Get<int>(_unlockCountVariableId): 0;
            set
            {
                if (_unlockCountVariableId > 0)
                {
                    GlobalVariable.Set(_unlockCountVariableId, value);
                }
            }
        }

        /// <summary>
        /// This field is read-only in the inspector and never set in this class.
        /// </summary>
        [SerializeField, ReadOnly]
        private int _maxUnlockCount;

        public int MaxUnlockCount => _maxUnlockCount;

        [SerializeField]
        private LevelTheme.LevelThemeType _levelThemeType;

        public LevelTheme.LevelThemeType LevelThemeType
        {
            get => _levelThemeType;
            set => _levelThemeType = value;
        } 
        /// <summary>
        /// By default the identifier is empty and LocalizedName is null, unless a subclass
        /// overrides them.
        /// </summary>
        public virtual string DataIdentifier { get; } = string.Empty;
        
        public virtual string LocalizedName { get; }
    }
}

using NaughtyAttributes;
using TalviNex.Core.ContentDatabase.Workbench;
using TalviNex.GridBuildingSystem;
using UnityEngine;

namespace TalviNex.Workbench {
    /// <summary>
    /// Subclasses supply how stats are fetched and applied; PropObject must be assigned in the
    /// editor, either by parenting under a PropObject or by dragging one in, or validation flags
    /// it.
    /// </summary>
    public abstract class WorkbenchProp : MonoBehaviour, IWorkbenchPropComponent {
        /// <summary>
        /// 프랍의 스탯 정보를 가져옵니다.
        /// </summary>
        protected abstract void FetchStatsData();
        /// <summary>
        /// 스탯 정보를 통해 프랍의 스탯을 조정합니다.
        /// </summary>
        /// <param name="statsData">스탯 정보.</param>
        protected abstract void ApplyStatsData(WorkbenchStatsData statsData);
        
        
        /// <summary>
        /// PropObject가 있는 게임 오브젝트.
        /// </summary>
        [field: SerializeField, Required("PropObject가 있는 게임 오브젝트를 부모로 두거나 이곳에 드래그하여 직접 지정하세요.")] public PropObject PropObject { get; protected set; }

    }
}

using System;
using System.Collections.Generic;
using Opsive.UltimateInventorySystem.Core;
using Opsive.UltimateInventorySystem.Storage;
using UnityEngine;

namespace TalviNex.Core.ContentDatabase
{
    /// <summary>
    /// Non-generic base, so callers can handle any reform table without knowing its column type.
    /// </summary>
    public abstract class ReformDataTableBase : ContentTableBase
    {
        public abstract ItemDefinition Ingredient { get; }

        public abstract ItemCategory Target { get; }


        public abstract IEnumerable<ReformabilityTableData> ReformabilityDataTable { get; }

        /// <summary>
        /// Lets callers find the concrete column type at runtime, for example
        /// typeof(ColorReformDataColumns).
        /// </summary>
        public abstract Type ColumnsType { get; }


        /// <summary>
        ///     데이터 테이블에 등록된 키인지 확인합니다.
        /// </summary>
        public abstract bool IsRegistered(uint itemDefinitionID);


        /// <summary>
        ///     원본 아이템인지 확인합니다.
        ///     원본 아이템이 아니라면 수정된 아이템입니다.
        /// </summary>
        public abstract bool IsSourceItem(uint itemDefinitionID);
    }


    /// <summary>
    ///     리폼 기반으로 파생된 데이터 테이블의 범용 인터페이스입니다.
    /// </summary>
    public abstract class ReformDataTableBase<T> : ReformDataTableBase, ISyncUltimateInventorySystem where T : ReformDataColumns
    {
        public override Type ColumnsType => typeof(T);


        /// <summary>
        ///     입력한 아이템의 원시 데이터를 가져옵니다.
        /// </summary>
        public abstract T GetColumns(uint itemDefinitionID);


        /// <summary>
        ///     입력 아이템의 원본(원본 아이템이면 입력한 컬럼) 컬럼을 가져오기, 입력된 아이템이 지원되지 않는 아이템이라면 null
        /// </summary>
        public abstract T GetSourceKeyColumns(uint itemDefinitionID);


        /// <summary>
        ///     입력 아이템의 원본(원본 아이템이면 입력한 컬럼) 컬럼을 가져오기, 입력된 아이템이 지원되지 않는 아이템이라면 null
        /// </summary>
        public abstract T GetSourceKeyColumns(T columns);


        /// <summary>
        /// Does nothing by default. Derived tables override it when they need to react to the
        /// inventory database.
        /// </summary>
        public virtual void Sync(InventorySystemDatabase database)
        {
        }
    }
}

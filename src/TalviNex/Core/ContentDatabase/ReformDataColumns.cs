/*
 * Abstract shape of one reform row: its key, name, source key, ingredient amount, registration
 * flag and the variation entries that affect the reform result.
 */
using System;
using System.Collections.Generic;

namespace TalviNex.Core.ContentDatabase
{
    public abstract class ReformDataColumns
    {
        /// <summary>
        /// A SourceItemKey of 0 marks a source item, so 0 cannot serve as a real source key.
        /// </summary>
        public          bool   IsSourceItem => SourceItemKey.Equals(0);
        public abstract uint   Key                      { get; }
        public abstract string Name                     { get; internal set; }
        public abstract uint   SourceItemKey            { get; }
        public abstract int    RequiredIngredientAmount { get; }
        public abstract bool   IsRegisteredIndividually { get; }

        /// <summary>
        ///     변형의 결과에 영향을 주는 변형 데이터의 정보입니다.
        /// </summary>
        public abstract IReadOnlyCollection<ReformVariationInfo> VariationInfos { get; }
    }
}

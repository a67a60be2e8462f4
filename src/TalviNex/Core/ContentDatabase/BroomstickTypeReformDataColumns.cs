/*
 * Serializable reform columns for broomstick types. The base-class key, source item key, required
 * ingredient amount and individual-registration flag are read-only views of internal serialized
 * fields. The list of type variations is shown to the base class as its general variation
 * collection.
 */
using System;
using System.Collections.Generic;
using TalviNex.LevelTheme;
using TriInspector;
using UnityEngine;
using UnityEngine.Serialization;

namespace TalviNex.Core.ContentDatabase
{
    [Serializable]
    public class BroomstickTypeReformDataColumns : ReformDataColumns
    {
        [field: SerializeField] 
        public override string Name { get; internal set; }

        public override uint Key => _key;

        public override uint SourceItemKey => _sourceItemKey;
        public override int RequiredIngredientAmount => _requiredIngredientAmount;
        public override bool IsRegisteredIndividually => _isRegisteredIndividually;
        
        [SerializeField]
        internal uint _key;
        [SerializeField]
        internal uint _sourceItemKey;
        [SerializeField]
        internal int _requiredIngredientAmount;
        [SerializeField]
        internal bool _isRegisteredIndividually;

        [field: SerializeField]
        public List<BroomstickTypeVariationInfo> TypeVariationInfos { get; internal set; } = new();
        /// <summary>
        /// The list is returned as its read-only base view, so callers of the base type see the
        /// same list instance.
        /// </summary>
        public override IReadOnlyCollection<ReformVariationInfo> VariationInfos => TypeVariationInfos;
    }
}

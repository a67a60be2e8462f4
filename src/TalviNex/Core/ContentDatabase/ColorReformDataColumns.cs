/*
 * Serializable reform row for color reforms: the item key, the source item key (0 marks a source
 * row in the base class), the ingredient amount, an individual-registration flag, a name and a
 * list of ColorVariationInfo entries, which VariationInfos exposes as the base variation type.
 */
using System;
using System.Collections.Generic;
using Opsive.UltimateInventorySystem.Core;
using UnityEngine;
using UnityEngine.Serialization;

namespace TalviNex.Core.ContentDatabase
{
    [Serializable]
    public class ColorReformDataColumns : ReformDataColumns
    {
        /// <summary>
        /// Fields are internal so code in the same assembly can fill rows, while the public
        /// overrides only read them.
        /// </summary>
        [SerializeField]
        internal uint _key;

        [SerializeField]
        internal uint _sourceItemKey;

        [SerializeField]
        internal int _requiredIngredientAmount;

        [SerializeField]
        internal bool _isRegisteredIndividually;


        public override uint Key => _key;


        public override uint SourceItemKey => _sourceItemKey;


        public override int RequiredIngredientAmount => _requiredIngredientAmount;


        public override bool IsRegisteredIndividually => _isRegisteredIndividually;


        public override IReadOnlyCollection<ReformVariationInfo> VariationInfos => ColorVariationInfos;


        [field: SerializeField]
        public override string Name { get; internal set; }


        [field: SerializeField]
        public List<ColorVariationInfo> ColorVariationInfos { get; internal set; } = new();
    }
}

using System.Collections.Generic;
using UnityEngine;

namespace TalviNex
{
    /// <summary>
    ///     물약에는 여러 개의 PotionEffect가 포함될 수 있음.
    ///     각각의 PotionEffect는 PotionEffectSet에 자유롭게 에셋 생성 후 추가 가능.
    /// </summary>
    [CreateAssetMenu(menuName = "TalviNex/PotionEffect/PotionEffectSet", order = -811)]
    public class PotionEffectSet : ScriptableObject
    {
        /// <summary>
        /// Exposes the inspector-edited list itself, not a copy.
        /// </summary>
        public List<PotionEffect> PotionEffects => _potionEffects;
        [SerializeField] List<PotionEffect> _potionEffects = new();
    }
}

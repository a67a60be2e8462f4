/*
 * Base asset for one potion effect; subclasses implement Apply on a target object, given the item.
 */
using Opsive.UltimateInventorySystem.Core;
using UnityEngine;

namespace TalviNex
{
    public abstract class PotionEffect : ScriptableObject
    {
        public abstract void Apply(GameObject subject, Item item);
    }
}

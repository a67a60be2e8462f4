/*
 * Serialized size and rarity categories added onto ObjectIdentifier, exposed as read-only
 * properties for other code.
 */
using UnityEngine;

namespace TalviNex.Creature
{
    public class EntityKindIdentifier : ObjectIdentifier
    {
        [SerializeField] private EntitySizeType _sizeType;
        public EntitySizeType SizeType => _sizeType;
        
        [SerializeField] private EntityRarityType _rarityType;
        public EntityRarityType RarityType => _rarityType;
    }
}

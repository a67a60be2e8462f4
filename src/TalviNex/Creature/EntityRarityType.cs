/*
 * Rarity categories; None is the default (zero) value.
 */
namespace TalviNex.Creature
{
    public enum EntityRarityType
    {
        None,
        Basic,
        Unique
    }
}

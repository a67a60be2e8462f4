/*
 * Two spawner kinds, Normal and Creature, with values 0 and 1.
 */
namespace TalviNex
{
    public enum SpawnerType
    {
        Normal,
        Creature
    }
}

/*
 * Maps a SpawnerType to a new slot data object. Normal gives SpawnedObjectData, Creature gives
 * SpawnedCreatureObjectData, and any other value returns null.
 */
namespace TalviNex
{
    public static class SpawnedObjectDataFactory
    {
        #region Methods

        public static ISpawnedObjectData CreateInstance(SpawnerType type)
        {
            ISpawnedObjectData data = null;

            switch (type)
            {
                case SpawnerType.Normal:
                    data = new SpawnedObjectData();
                    break;
                case SpawnerType.Creature:
                    data = new SpawnedCreatureObjectData();
                    break;
            }

            return data;
        }

        #endregion
    }
}

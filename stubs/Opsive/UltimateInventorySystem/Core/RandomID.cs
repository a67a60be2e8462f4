// Stand-in for Opsive.UltimateInventorySystem.Core.RandomID (Opsive UIS): random non-zero object IDs.
namespace Opsive.UltimateInventorySystem.Core
{
    public static class RandomID
    {
        private static readonly System.Random s_Random = new System.Random();

        public static uint Generate()
        {
            uint id;
            do { id = (uint)s_Random.Next(1, int.MaxValue) + (uint)s_Random.Next(0, 2) * int.MaxValue; } while (id == 0);
            return id;
        }
    }
}

namespace TalviNex
{
    /// <summary>
    /// Flags kept as the bits of an int (bit 0 is the lowest).
    /// </summary>
    public static class BitUtility
    {
        public static bool IsTrue(this int flags, int index) => (flags & (1 << index)) != 0;

        public static int True(int flags, int index) => flags | (1 << index);

        public static int False(int flags, int index) => flags & ~(1 << index);

        public static int Set(this int flags, int index, bool value) => value ? flags | (1 << index) : flags & ~(1 << index);
    }
}

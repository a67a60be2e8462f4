/*
 * Size categories stored in one byte; Small is the default.
 */
namespace TalviNex.Creature
{
    public enum EntitySizeType : byte
    {
        Small,
        Medium,
        Large,
        Special,
    }
}

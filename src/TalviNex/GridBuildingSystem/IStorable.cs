/*
 * A single flag that tells whether an implementing object is storable.
 */
namespace TalviNex.GridBuildingSystem
{
    public interface IStorable
    {
        bool IsStorable { get; }
    }
}

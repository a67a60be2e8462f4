// Stand-in for Opsive.UltimateInventorySystem.Core.IObjectWithID (Opsive UIS): objects registered by ID.
namespace Opsive.UltimateInventorySystem.Core
{
    public interface IObjectWithID
    {
        uint ID { get; }
    }
}

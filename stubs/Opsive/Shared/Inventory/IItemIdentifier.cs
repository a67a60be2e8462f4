// Stand-in for Opsive.Shared.Inventory item identifier interfaces (Opsive shared); IItemIdentifier and IItemDefinition share this file.
namespace Opsive.Shared.Inventory
{
    public interface IItemIdentifier
    {
        uint ID { get; }
        IItemDefinition GetItemDefinition();
    }

    public interface IItemDefinition
    {
        uint ID { get; }
    }
}

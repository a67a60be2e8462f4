/*
 * Declares a category item schema whose only member is a read-only indexed sprite asset.
 */
using TalviNex.Core.DataAsset;

namespace TalviNex.UI.NewDelivery.Shared.Models
{
    public interface INewDeliveryCategoryItemUISchema
    {
        IndexedSpritesAsset Sprites { get; }
    }
}

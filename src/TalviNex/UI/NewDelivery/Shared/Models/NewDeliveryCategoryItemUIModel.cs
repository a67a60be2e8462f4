/*
 * Category entry model that carries a single indexed sprite asset.
 */
using TalviNex.Core.DataAsset;

namespace TalviNex.UI.NewDelivery.Shared.Models
{
    public class NewDeliveryCategoryItemUIModel : INewDeliveryCategoryItemUISchema
    {
        public IndexedSpritesAsset Sprites { get; set; }
    }
}

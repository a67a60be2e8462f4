/*
 * Picks one delivery entry from a pool; null makes PotionDeliveryQuest.Generate return null.
 */
using System.Collections.Generic;

namespace TalviNex.Core.Delivery.Potion
{
    public interface IChoiceLogic
    {
        PotionDeliveryData Choose(IReadOnlyList<PotionDeliveryData> dataPool);
    }
}

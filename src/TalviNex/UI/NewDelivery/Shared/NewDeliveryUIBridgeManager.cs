/*
 * Manager that binds delivery system bridges to the page presenter type.
 */
using TalviNex.UI.Core.UVMP.Shared;

namespace TalviNex.UI.NewDelivery.Shared
{
    public class NewDeliveryUIBridgeManager : UISystemBridgeManager<NewDeliveryUISystemBridge, INewDeliveryPageUIBridgePresenter>
    {
    }
}

/*
 * Connection data that carries an optional exit callback, null by default.
 */
using System;
using TalviNex.UI.Core.UVMP.Shared;

namespace TalviNex.UI.NewDelivery.Shared.Models
{
    public class NewDeliverySystemBridgeData : IUIData
    {
        public Action<bool> ExitCallback { get; set; } = null;
    }
}

namespace TalviNex
{
    /// <summary>
    /// Opens the delivery preview for the delivery data of this key.
    /// </summary>
    public readonly struct DeliveryPreviewUIData : IUIData
    {
        public string DeliveryDataID { get; }

        public DeliveryPreviewUIData(string deliveryDataID)
        {
            DeliveryDataID = deliveryDataID;
        }
    }
}

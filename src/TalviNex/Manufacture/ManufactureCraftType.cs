namespace TalviNex.Manufacture
{
    /// <summary>
    /// Whether a machine makes its product at once or over time.
    /// </summary>
    public enum ManufactureCraftType
    {
        Instant,
        Progression,
    }
}

namespace TalviNex
{
    /// <summary>
    /// Data handed to a UI when it opens; each UI knows the kind it takes.
    /// </summary>
    public interface IUIData
    {
    }
}

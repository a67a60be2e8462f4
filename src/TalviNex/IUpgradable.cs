namespace TalviNex
{
    /// <summary>
    /// A workstation that can be upgraded; the brewing pot requires one on its object.
    /// </summary>
    public interface IUpgradable
    {
    }
}

namespace TalviNex
{
    /// <summary>
    /// A workstation that can be upgraded (a brewing pot, a manufacture machine); its level picks its stats.
    /// </summary>
    public interface IUpgradable
    {
        int UpgradeLevel { get; set; }
    }
}

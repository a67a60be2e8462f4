/*
 * Immutable, obsolete UI data carrying one upgrade level, stored unchanged by its constructor.
 */
namespace TalviNex
{
    [System.Obsolete]
    public readonly struct BrewingUIData : IUIData
    {
        public readonly int UpgradeLevel;
        public BrewingUIData(int upgradeLevel)
        {
            this.UpgradeLevel = upgradeLevel;
        }
    }
}

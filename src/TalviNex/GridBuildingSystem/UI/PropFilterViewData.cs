/*
 * Carries one filter entry for display: its id, content text and whether it is on.
 */
namespace TalviNex.GridBuildingSystem.UI
{
    public struct PropFilterViewData
    {
        public string FilterId;

        public string FilterContent;

        public bool IsOn;
    }
}

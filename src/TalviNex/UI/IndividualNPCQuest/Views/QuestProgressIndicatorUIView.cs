/*
 * Declares a UIView subtype with no members of its own, used for the quest progress indicator.
 */
using TalviNex.UI.Core.UVMP;

namespace TalviNex.UI.IndividualNPCQuest.Views
{
    public class QuestProgressIndicatorUIView : UIView
    {
    }
}

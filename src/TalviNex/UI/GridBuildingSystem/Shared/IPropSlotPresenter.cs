/*
 * Slot-list contract: the cursor moves by index, and selection changes report an index.
 */
using System;

namespace TalviNex.UI.GridBuildingSystem.Shared
{
	public interface IPropSlotPresenter : Core.UVMP.Shared.IBridgePresenter
	{
		void MoveCursorToIndex(int index, bool force = false);

		event Action<int> OnUpdateSelection;
	}
}

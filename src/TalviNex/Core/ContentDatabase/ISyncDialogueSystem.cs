/*
 * Implemented by content that writes its data into a Dialogue System database.
 */
using PixelCrushers.DialogueSystem;

namespace TalviNex.Core.ContentDatabase
{
	public interface ISyncDialogueSystem
	{
		void Sync(DialogueDatabase database);
	}
}

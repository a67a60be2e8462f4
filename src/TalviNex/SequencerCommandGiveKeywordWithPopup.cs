/*
 * Shows a keyword popup for the raw first parameter. The keyword is acquired through
 * KeywordManager only when the popup's callback runs, and the command stays active until then.
 */
using PixelCrushers.DialogueSystem.SequencerCommands;

namespace TalviNex
{
    public class SequencerCommandGiveKeywordWithPopup : SequencerCommand
    {
        //---------------------------------------------------------------------------------------
        //
        //---------------------------------------------------------------------------------------
        private void Awake()
        {
            string keywordID = GetParameter(0);

            KeywordPopup.Show(true, keywordID, () => 
            {
                GameplayIngredients.Manager.Get<KeywordManager>().Acquire(keywordID);

                Stop();
            });
        }
    }
}

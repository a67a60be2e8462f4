/*
 * Decides whether an adopted cat should show an unhappy signal now. If it should, the conversation
 * title that matches the give-up manager's current state goes into SelectedConversationTitle. The
 * manager reference is fetched in OnEnable, so OnCheck depends on that having run first.
 */
using NodeCanvas.Framework;
using TalviNex.Cat;
using TalviNex.NodeCanvas;

namespace TalviNex
{
    public class CheckShowUnhappySignal : ConditionTask<CatController>
    {
        [ConversationSelector]
        public BBParameter<string> FirstSignalConversationTitle = string.Empty;

        [ConversationSelector]
        public BBParameter<string> SecondSignalConversationTitle = string.Empty;

        [ConversationSelector]
        public BBParameter<string> SuggestGiveUpConversationTitle = string.Empty;

        public BBParameter<string> SelectedConversationTitle;
        
        private GiveUpCatManager _giveUpCatManager;

        protected override void OnEnable()
        {
            base.OnEnable();
            _giveUpCatManager = GameplayIngredients.Manager.Get<GiveUpCatManager>();
        }

        protected override bool OnCheck()
        {
            // The guards run in order: no adopted cat, an agent that is not signalling, or an
            // emoticon already shown each give false before the state is read.
            if (!CatDataManager.HasAdoptedCat)
                return false;
            
            if (!agent.ShowUnhappySignal)
                return false;
            
            if (_giveUpCatManager.IsEmoticonShowed)
                return false;

            // A state not listed here skips the assignment and still returns true, leaving the
            // previous title in place.
            switch (_giveUpCatManager.CurrentState)
            {
                case GiveUpCatManager.AdoptedCatState.Happy:
                    // Happy is the only listed state that gives false.
                    return false;
                case GiveUpCatManager.AdoptedCatState.FirstUnhappySignal:
                    SelectedConversationTitle.SetValue(FirstSignalConversationTitle.value);
                    break;
                case GiveUpCatManager.AdoptedCatState.SecondUnhappySignal:
                    SelectedConversationTitle.SetValue(SecondSignalConversationTitle.value);
                    break;
                case GiveUpCatManager.AdoptedCatState.SuggestGiveUp:
                    SelectedConversationTitle.SetValue(SuggestGiveUpConversationTitle.value);
                    break;
            }

            return true;
        }
    }
}

using ParadoxNotion.Design;

using TalviNex.Cat;

namespace TalviNex
{

    /// <summary>
    /// Resets the give-up manager only once it has suggested giving up, then checks the cat state signal
    /// again.
    /// </summary>
    [Category("✫ TalviNex/Utility")]

    [Description("불만족 효과를 초기화합니다.")]

    public class ResetUnhappySignalEffect : global::NodeCanvas.Framework.ActionTask
    {
        protected override void OnExecute()
        {
            var giveUpCatManager = GameplayIngredients.Manager.Get<GiveUpCatManager>();

            if (giveUpCatManager.CurrentState == GiveUpCatManager.AdoptedCatState.SuggestGiveUp)
            {
                giveUpCatManager.Initialize();
            }

            giveUpCatManager.CheckCatStateSignal();

            EndAction(true);
        }
    }
}

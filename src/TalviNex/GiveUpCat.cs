/*
 * Clears the adopted state of the adopted cat through the cat data manager, then ends.
 */
using ParadoxNotion.Design;

using TalviNex.Cat;

namespace TalviNex
{

    [Category("✫ TalviNex/Utility")]
    [Description("입양한 고양이의 입양 상태를 해제합니다.")]
    public class GiveUpCat : global::NodeCanvas.Framework.ActionTask
    {
        protected override void OnExecute()
        {
            CatDataManager.GiveUpAdoptedCat();
            EndAction();
        }
    }
}

/*
 * Writes the adopted cat's ID from the cat data manager into SaveAs and ends the task.
 */
using ParadoxNotion.Design;

using TalviNex.Cat;

namespace TalviNex
{

    [Category("✫ TalviNex/Getter")]

    [Description("입양한 고양이의 ID를 가져옵니다.")]
    public class GetAdoptedCatID : global::NodeCanvas.Framework.ActionTask
    {
        public global::NodeCanvas.Framework.BBParameter<string> SaveAs;

        protected override void OnExecute()
        {
            SaveAs.SetValue(CatDataManager.AdoptedCatID);
            EndAction();
        }
    }
}

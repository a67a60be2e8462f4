/*
 * Reads the give-up count for the cat whose ID is in CatID from the cat data manager and writes it
 * into SaveAs.
 */
using ParadoxNotion.Design;

using TalviNex.Cat;

namespace TalviNex
{

    [Category("✫ TalviNex/Getter")]

    [Description("입력된 고양이의 파양 횟수를 가져옵니다.")]
    public class GetCatGiveUpCount : global::NodeCanvas.Framework.ActionTask
    {
        public global::NodeCanvas.Framework.BBParameter<string> CatID;
        public global::NodeCanvas.Framework.BBParameter<int> SaveAs;

        protected override void OnExecute()
        {
            SaveAs.SetValue(CatDataManager.GetGiveUpCount(CatID.value));
            EndAction();
        }
    }
}

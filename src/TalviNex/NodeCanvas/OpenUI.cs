/*
 * Resolves a UI address string into a root UI and UI ID, then opens that ID on the root with
 * optional IUIData from the blackboard, ending immediately.
 */
using NodeCanvas.Framework;
using ParadoxNotion.Design;

namespace TalviNex.NodeCanvas
{
    [Category("✫ TalviNex/Utility")]
    public class OpenUI : global::NodeCanvas.Framework.ActionTask
    {
        public global::NodeCanvas.Framework.BBParameter<string> TargetUI;
        public global::NodeCanvas.Framework.BBParameter<IUIData> UIData;

        protected override string info
        {
            get {
                // The label shows parameter names, appending the data's name only when UIData is
                // set.
                return $"Open {TargetUI.name}" + (UIData.isNoneOrNull ? "" : $"with {UIData.name}");
            }
        }

        protected override void OnExecute()
        {
            var uiInfo = UIManager.ParseUIAddress(TargetUI.value);
            // UIData.value is passed as-is, so an unset parameter reaches Open as its default
            // value.
            uiInfo.rootUI.Open(uiInfo.uiID, UIData.value);
            EndAction();
        }
    }
}

/*
 * Turns a UI address string into UI info through UIManager.ParseUIAddress and closes the root UI
 * it names, ending immediately.
 */
using NodeCanvas.Framework;
using ParadoxNotion.Design;

namespace TalviNex.NodeCanvas
{
    [Category("✫ TalviNex/Utility")]
    public class CloseUI : global::NodeCanvas.Framework.ActionTask
    {
        public global::NodeCanvas.Framework.BBParameter<string> TargetUI;
        
        protected override string info
        {
            get {
                // The label shows the parameter's name, not its value.
                return $"Close {TargetUI.name}";
            }
        }

        protected override void OnExecute()
        {
            var uiInfo = UIManager.ParseUIAddress(TargetUI.value);
            uiInfo.rootUI.Close();
            EndAction();
        }
    }
}

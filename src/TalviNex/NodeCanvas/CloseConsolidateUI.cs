/*
 * Closes the consolidated info controller under the HUD root UI, tells the input forwarding
 * observer that the consolidated UI closed, and always ends successfully.
 */
using NodeCanvas.Framework;
using ParadoxNotion.Design;

namespace TalviNex.NodeCanvas
{
    [Category("✫ TalviNex/Utility")]
    [Description("통합 UI를 닫습니다.")]
    public class CloseConsolidateUI : global::NodeCanvas.Framework.ActionTask
    {
        protected override string info
        {
            get
            {
                return $"통합 UI 닫기";
            }
        }

        private ConsolidateInfoUIHUDController _consolidateInfoHUDController;

        protected override void OnExecute()
        { 
            // The controller is looked up on the first execution and cached in the field, so later
            // runs reuse it without a new UIManager lookup.
            if(_consolidateInfoHUDController == null)
                _consolidateInfoHUDController = UIManager.GetRootUI("HUD").GetUIController<ConsolidateInfoUIHUDController>();
            
            _consolidateInfoHUDController.Close();
            
            // Input Forwarding Notify
            UIInputControlForwardingObserver.NotifyClose("DefaultUI/ConsolidateUI");
            
            // Success is reported unconditionally, whatever the controller's state was.
            EndAction(true);
        }
    }
}

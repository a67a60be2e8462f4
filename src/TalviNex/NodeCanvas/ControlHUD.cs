/*
 * Node action that shows or hides the HUD parts picked in HUDType, according to the blackboard
 * boolean On, and finishes in the same frame it starts.
 */
using NodeCanvas.Framework;
using ParadoxNotion.Design;

namespace TalviNex.NodeCanvas
{
    [Category("✫ TalviNex/Utility")]
    [Description("선택된 HUD를 켜거나 끕니다.")]
    public class ControlHUD : ActionTask
    {
        [EnumFlags] public HUDType HUDType;
        public BBParameter<bool> On;

        protected override string info
        {
            get
            {
                if (HUDType == HUDType.None)
                {
                    return $"HUD <color=red><b>선택 안됨</b></color>";
                }
                // The F format prints every set flag name, so a mixed selection lists each member;
                // a None or null On binding shows red question marks instead of on or off.
                return $"HUD <b>{(HUDType == HUDType.All ? "모두" :$"{HUDType:F}")}</b> {(On.isNoneOrNull ? "<color=red>???</color>" : (On.value ? "켬" : "끔"))}";
            }
        }

        protected override void OnExecute()
        {
            if (On.value)
            {
                HUDVisibilityController.Show(HUDType);
            }
            else
            {
                HUDVisibilityController.Hide(HUDType);
            }
            
            EndAction();
        }
    }
}

/*
 * Empty DrawerAttribute subclass used as a marker on fields such as the HUD type selection in
 * ControlHUD.
 */
using ParadoxNotion.Design;

namespace TalviNex.NodeCanvas
{
    public class EnumFlagsAttribute : DrawerAttribute
    {
    }
}

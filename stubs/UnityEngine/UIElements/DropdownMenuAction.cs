// Stand-in for UnityEngine.UIElements.DropdownMenuAction (UI Toolkit): only its Status enum, named by the NodeCanvas AOT list.
using System;

namespace UnityEngine.UIElements
{
    public class DropdownMenuAction
    {
        [Flags]
        public enum Status { None = 0, Normal = 1, Disabled = 2, Checked = 4, Hidden = 8 }
    }
}

// Stand-in for UnityEngine.UIElements.DropdownMenuAction (Unity UI Toolkit): its Status flags only.
using System;

namespace UnityEngine.UIElements
{
    public class DropdownMenuAction
    {
        [Flags] public enum Status { None = 0, Normal = 1, Disabled = 2, Checked = 4, Hidden = 8 }
        public string name { get; }
        public Status status { get; private set; }
        public DropdownMenuAction(string actionName) { name = actionName; }
    }
}

// Stand-in for UnityEngine.TouchScreenKeyboard (Unity engine): no on-screen keyboard on this player.
namespace UnityEngine
{
    public class TouchScreenKeyboard
    {
        public enum Status { Visible, Done, Canceled, LostFocus }
        public static bool isSupported => false;
        public static bool visible => false;
        public string text { get; set; } = "";
        public Status status => Status.Done;
    }
}

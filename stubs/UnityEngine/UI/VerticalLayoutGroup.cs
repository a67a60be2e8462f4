// Stand-in for UnityEngine.UI.VerticalLayoutGroup (uGUI).
namespace UnityEngine.UI
{
    public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup { }
}

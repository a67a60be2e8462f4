// Stand-in for UnityEngine.UI.HorizontalLayoutGroup (uGUI).
namespace UnityEngine.UI
{
    public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup { }
}

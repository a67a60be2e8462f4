// Stand-in for UnityEngine.UI.Outline (uGUI).
namespace UnityEngine.UI
{
    public class Outline : Shadow { }
}

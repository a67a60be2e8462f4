// Stand-in for UnityEngine.Localization.Components.LocalizedMonoBehaviour (Localization): base of the localize components.
namespace UnityEngine.Localization.Components
{
    public abstract class LocalizedMonoBehaviour : MonoBehaviour { }
}

// Stand-in for UnityEngine.Localization.Settings.FallbackBehavior (Localization).
namespace UnityEngine.Localization.Settings
{
    public enum FallbackBehavior { UseProjectSettings, DontUseFallback, UseFallback }
}

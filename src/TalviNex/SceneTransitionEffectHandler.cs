using System.Collections;

namespace TalviNex
{
    /// <summary>
    /// The screen effect played when something arrives in a scene.
    /// </summary>
    public static class SceneTransitionEffectHandler
    {
        /// <summary>
        /// Uncovers the screen onto <paramref name="toSceneName"/>.
        /// </summary>
        public static IEnumerator TransitionIn(string fromSceneName, string toSceneName)
        {
            yield return ScreenTransition.FadeInCoroutine();
        }
    }
}

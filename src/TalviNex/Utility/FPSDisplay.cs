/*
 * Shows average frame time and frame rate as an IMGUI label in the top-left corner. Update sums
 * unscaled frame times and stores their mean once every _frameAverageFrequency frames, then
 * resets. OnGUI only reads that mean, so the shown value changes once per averaging window.
 */
using UnityEngine;

/// <summary>
/// Framerate display.
/// </summary>
namespace TalviNex.Utility
{
    public class FPSDisplay : MonoBehaviour
    {
        [SerializeField] private int _frameAverageFrequency = 30;

        private int _frameCounter;
        private float _totalDeltaTime;
        private float _averageDeltaTime;

        private GUISkin _debugIMGUISkin;

        private void Update()
        {
            // Unscaled time keeps the reading independent of Time.timeScale, including while the
            // game is paused.
            _totalDeltaTime += UnityEngine.Time.unscaledDeltaTime;
            ++_frameCounter;
            if (_frameCounter >= _frameAverageFrequency)
            {
                _averageDeltaTime = _totalDeltaTime / _frameCounter;

                _totalDeltaTime = 0f;
                _frameCounter = 0;
            }
        }

        private void OnGUI()
        {
            if (!_debugIMGUISkin)
            {
                // The skin is loaded from Resources on first use; if the load fails, the field
                // stays null and the load is tried again on every OnGUI call.
                _debugIMGUISkin = Resources.Load("DebugIMGUI") as GUISkin;
            }

            try
            {
                GUI.skin = _debugIMGUISkin;
                var width = Screen.width;
                var height = Screen.height;

                // Label height is 4% of screen height in integer math, e.g. 1080 × 4 / 100 = 43
                // px, and the font size matches it.
                var rect = new Rect(0f, 0f, width, height * 4 / 100);
                var style = new GUIStyle();
                style.alignment = TextAnchor.UpperLeft;
                style.fontSize = (int)rect.height;
                style.normal.textColor = new Color(0f, 0f, .5f, 1f);

                var ms = _averageDeltaTime * 1000.0f;
                // An average of 0.0167 s gives 16.7 ms and 60 fps. Until the first window
                // completes, the average is 0, giving 0 ms and an infinite fps value.
                var fps = 1.0f / _averageDeltaTime;

                GUI.Label(rect, string.Format("{0:0.0} ms ({1:0.} fps)", ms, fps), style);
            }
            finally
            {
                // The global skin is reset even if drawing throws, so other OnGUI code does not
                // inherit it.
                GUI.skin = null;
            }
        }
    }
}

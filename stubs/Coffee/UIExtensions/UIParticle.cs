// Stand-in for Coffee.UIExtensions.UIParticle (UIParticle): a UI graphic hosting particle systems, keeping its play state; no particles are drawn.
using UnityEngine.UI;

namespace Coffee.UIExtensions
{
    public class UIParticle : MaskableGraphic
    {
        public bool isPlaying { get; private set; }
        public bool isPaused { get; private set; }

        public void Play() { isPlaying = true; isPaused = false; }
        public void Pause() { if (isPlaying) isPaused = true; }
        public void Resume() => isPaused = false;
        public void Stop() { isPlaying = false; isPaused = false; }
        public void Clear() { }
    }
}

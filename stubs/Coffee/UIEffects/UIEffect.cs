// Stand-in for Coffee.UIEffects (UIEffects): the effect components UIEffect, UIDissolve and UIShiny with EffectMode, kept as values (nothing is drawn); this file holds the family.
using UnityEngine.EventSystems;

namespace Coffee.UIEffects
{
    public enum EffectMode { None = 0, Grayscale = 1, Sepia = 2, Nega = 3, Pixel = 4 }

    public class UIEffect : UIBehaviour
    {
        public EffectMode effectMode;
        public float effectFactor = 1;
        public float colorFactor = 1;
        public float blurFactor = 1;
    }

    public class UIDissolve : UIBehaviour
    {
        public float effectFactor;
        public float width = 0.5f;
        public float softness = 0.5f;
    }

    public class UIShiny : UIBehaviour
    {
        public float effectFactor;
        public bool isPlaying { get; private set; }

        public void Play(bool reset = true)
        {
            if (reset) effectFactor = 0;
            isPlaying = true;
        }

        public void Stop(bool reset = true)
        {
            if (reset) effectFactor = 0;
            isPlaying = false;
        }
    }
}

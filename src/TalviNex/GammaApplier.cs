/*
 * Feeds ScreenSetter's brightness into the gamma override of the volume profile's LiftGammaGain,
 * when enabled and on each change event while enabled.
 */
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Rendering.Universal;

namespace TalviNex
{
    public class GammaApplier : MonoBehaviour
    {
        [SerializeField] private Volume _volume;

        private void OnEnable()
        {
            // Applies the current value at once, without waiting for a change event.
            ScreenSetterOnOnGammaChanged(ScreenSetter.CurrentBrightness);
            ScreenSetter.OnGammaChanged += ScreenSetterOnOnGammaChanged;
        }

        private void OnDisable()
        {
            ScreenSetter.OnGammaChanged -= ScreenSetterOnOnGammaChanged;
        }

        private void ScreenSetterOnOnGammaChanged(float gamma)
        {
            if (_volume.profile.TryGet(out LiftGammaGain liftGammaGain))
            {
                // W carries the gamma value, and RGB stay neutral at 1.
                liftGammaGain.gamma.Override(new Vector4(1f ,1f,1f, gamma));
            }
        }
    }
}

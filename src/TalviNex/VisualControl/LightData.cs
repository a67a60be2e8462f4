/*
 * Serializable pair of a light color and intensity that Unity stores through private fields and
 * exposes read-only, with a Lerp that blends two values.
 */
using System;
using UnityEngine;


namespace TalviNex.VisualControl
{

    [Serializable]
    public struct LightData
    {
        [SerializeField] private Color _lightColor;
        [SerializeField] private float _lightIntensity;

        public Color LightColor => _lightColor;
        public float LightIntensity => _lightIntensity;

        public LightData(Color lightColor, float lightIntensity)
        {
            _lightColor = lightColor;
            _lightIntensity = lightIntensity;
        }

        /// <summary>
        /// Color and intensity use the same ratio: intensities 0 and 2 at ratio 0.5 give 1. Unity's
        /// Color.Lerp and Mathf.Lerp clamp the ratio to 0..1.
        /// </summary>
        public static LightData Lerp(in LightData a, in LightData b, in float ratio)
        {
            return new LightData(Color.Lerp(a._lightColor, b._lightColor, ratio), Mathf.Lerp(a._lightIntensity, b._lightIntensity, ratio));
        }
    }

}

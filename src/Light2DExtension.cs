/*
 * Sets a 2D light's color and intensity partway between two endpoints, taken either from two other
 * lights or from explicit values.
 */
using UnityEngine;
using UnityEngine.Rendering.Universal;

public static class Light2DExtension
{
    public static void Lerp(this Light2D light2D, in Light2D a, in Light2D b, float ratio = 1.0f)
    {
        light2D.Lerp(a.color, b.color, a.intensity, b.intensity, ratio);
    }

    public static void Lerp(this Light2D light2D, in Color colorA, in Color colorB, in float intensityA, in float intensityB, float ratio = 1.0f)
    {
        // Ratio 0.5 gives the midpoint, and the default 1 gives the second endpoint exactly.
        light2D.color = Color.Lerp(colorA, colorB, ratio);
        light2D.intensity = Mathf.Lerp(intensityA, intensityB, ratio);
    }
}

// Stand-in for QFSW.QC.Utilities.ColorExtensions (Quantum Console): rich-text colouring of console output.
using UnityEngine;

namespace QFSW.QC.Utilities
{
    public static class ColorExtensions
    {
        public static string ColorText(this string text, Color color)
        {
            string hex = ((int)(Mathf.Clamp01(color.r) * 255)).ToString("X2") + ((int)(Mathf.Clamp01(color.g) * 255)).ToString("X2") + ((int)(Mathf.Clamp01(color.b) * 255)).ToString("X2");
            return $"<color=#{hex}>{text}</color>";
        }
    }
}

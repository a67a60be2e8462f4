// Stand-in for UnityEngine.Rendering.Universal.Light2D (URP 2D): light settings kept; lights nothing.
namespace UnityEngine.Rendering.Universal
{
    public sealed class Light2D : MonoBehaviour
    {
        public enum LightType { Parametric = 0, Freeform = 1, Sprite = 2, Point = 3, Global = 4 }
        public LightType lightType { get; set; } = LightType.Point;
        public Color color { get; set; } = Color.white;
        public float intensity { get; set; } = 1f;
        public float falloffIntensity { get; set; } = 0.5f;
        public float pointLightInnerRadius { get; set; }
        public float pointLightOuterRadius { get; set; } = 1f;
        public float pointLightInnerAngle { get; set; } = 360f;
        public float pointLightOuterAngle { get; set; } = 360f;
        public float shapeLightFalloffSize { get; set; } = 0.5f;
        public float volumeIntensity { get; set; }
        public bool volumetricEnabled { get; set; }
        public int blendStyleIndex { get; set; }
        public int lightOrder { get; set; }
        public bool shadowsEnabled { get; set; }
        public float shadowIntensity { get; set; }
        public Sprite lightCookieSprite { get; set; }
        public int[] targetSortingLayers { get; set; } = new int[0];
    }
}

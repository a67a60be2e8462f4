/*
 * Tall grass buffer that sends an integer type and a float height to the TallGrass buffer material
 * through the shared base Update.
 */
namespace TalviNex.EntityEnvironmentVFX.ShaderController.Buffer
{
    using UnityEngine;
    using UnityEngine.Serialization;

    public class TallGrassBuffer : EEVFXBufferBase
    {
        public override string TargetVFXName => "TallGrass";

        [field: SerializeField]
        [field: FormerlySerializedAs("_type")]
        [field: Range(0, 7)]
        public int Type { get; set; } = 0;

        [field: SerializeField]
        [field: FormerlySerializedAs("_height")]
        public float Height { get; set; } = 0.5f;

        private int _type = 0;
        private float _height;

        protected override void OnValidatePropertiesChanged()
        {
            // Range only limits the inspector slider, so values set from code are clamped here
            // before caching; for example Type = 9 becomes 7 and -1 becomes 0.
            Type = Mathf.Clamp(Type, 0, 7);

            ValidatePropertyChanged(ref _type, Type);
            ValidatePropertyChanged(ref _height, Height);
        }

        public override void ApplyMaterialProperties(Renderer targetRenderer, MaterialPropertyBlock properties)
        {
            properties.SetInt("_Type", _type);
            properties.SetFloat("_Height", _height);
        }
    }
}

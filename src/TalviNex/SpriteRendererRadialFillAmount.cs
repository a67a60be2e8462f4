/*
 * Passes a 0..1 fill value to the sprite's material as a per-renderer override through a
 * MaterialPropertyBlock, so the shared material itself is not changed. The value is pushed
 * whenever the component is enabled, edited in the inspector, or set through FillAmount, and
 * because of ExecuteAlways this happens in edit mode too.
 */
using UnityEngine;

namespace TalviNex
{
    /// <summary>
    /// How much of a sprite a radial-fill material shows (0 none, 1 all), handed to the renderer as the material's
    /// "_FillAmount" property.
    /// </summary>
    [ExecuteAlways]
    [RequireComponent(typeof(SpriteRenderer))]
    public class SpriteRendererRadialFillAmount : MonoBehaviour
    {
        /// <summary>
        /// Looked up once and shared, so each Apply avoids a string lookup.
        /// </summary>
        private static readonly int FillAmountID = Shader.PropertyToID("_FillAmount");

        [SerializeField, Range(0f, 1f)] private float _fillAmount = 1f;

        private SpriteRenderer _spriteRenderer;
        private MaterialPropertyBlock _propertyBlock;

        public float FillAmount
        {
            get => _fillAmount;
            set
            {
                // Clamped here as well as in the inspector, since code can set any float.
                _fillAmount = Mathf.Clamp01(value);
                Apply();
            }
        }

        private void OnEnable() => Apply();

        private void OnValidate() => Apply();

        private void Apply()
        {
            if (!_spriteRenderer)
                _spriteRenderer = GetComponent<SpriteRenderer>();
            if (!_spriteRenderer)
                return;

            // Reading the renderer's current block first keeps any other overrides already set on
            // it.
            _propertyBlock ??= new MaterialPropertyBlock();
            _spriteRenderer.GetPropertyBlock(_propertyBlock);
            _propertyBlock.SetFloat(FillAmountID, _fillAmount);
            _spriteRenderer.SetPropertyBlock(_propertyBlock);
        }
    }
}

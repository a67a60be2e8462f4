/*
 * Cycles a SpriteRenderer's colour around the hue wheel at a fixed saturation and brightness. Each
 * frame the hue advances by speed times the frame time.
 */
using UnityEngine;

namespace TalviNex
{
    /// <summary>
    /// 설정된 속도로 무지개 색이 변한다
    /// </summary>
    [RequireComponent(typeof(SpriteRenderer))]
    public class SetSpriteColorRainbow : MonoBehaviour
    {
        SpriteRenderer _spriteRenderer;
        [SerializeField]
        float _speed = 1f;
        [SerializeField]
        float _saturation = 1f;
        [SerializeField]
        float _brightness = 1f;
        
        float _hue;

        private void Awake()
        {
            _spriteRenderer = GetComponent<SpriteRenderer>();
            _spriteRenderer.color = Color.HSVToRGB(_hue, _saturation, _brightness);
        }

        private void Update()
        {
            _hue += UnityEngine.Time.deltaTime * _speed;
            
            // The hue wraps into 0..1; for example, 0.98 plus 0.05 becomes 0.03. The colour
            // therefore completes one full cycle every 1/_speed seconds.
            _hue = Mathf.Repeat(_hue, 1f);
            _spriteRenderer.color = Color.HSVToRGB(_hue, _saturation, _brightness);
        }
    }    
}

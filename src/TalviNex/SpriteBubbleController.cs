/*
 * Shows an item sprite in a bubble whose animator copies the "Look X" and "Look Y" floats of
 * another animator. Enable sets the sprite and copies both floats at once, so they already match
 * before the next Update. After that, Update copies them every frame while both animators exist.
 */
using UnityEngine;

namespace TalviNex
{
    public class SpriteBubbleController : MonoBehaviour
    {
        [SerializeField]
        private Animator _animator;

        private Animator _baseAnimator;

        [SerializeField]
        private SpriteRenderer _iconRenderer;

        private static readonly int _lookXHash = Animator.StringToHash("Look X");

        private static readonly int _lookYHash = Animator.StringToHash("Look Y");
        
        private void Awake()
        {
            // When no animator is assigned in the inspector, the one on this object is used.
            if (_animator == null)
            {
                _animator = GetComponent<Animator>();
            }
        }

        public void Enable(Sprite icon, Animator baseAnimator)
        {
            _iconRenderer.sprite = icon;

            _baseAnimator = baseAnimator;
            _animator.SetFloat(_lookXHash, _baseAnimator.GetFloat(_lookXHash));
            _animator.SetFloat(_lookYHash, _baseAnimator.GetFloat(_lookYHash));
        }
        
        private void Update()
        {
            if (_animator != null && _baseAnimator != null)
            {
                _animator.SetFloat(_lookXHash, _baseAnimator.GetFloat(_lookXHash));
                _animator.SetFloat(_lookYHash, _baseAnimator.GetFloat(_lookYHash));
            }
        }
    }
}

/*
 * Sets up a bubble circle's arrow visuals for one of eight directions and restores its mana-flame
 * state from save data. The chosen direction is looked up in a per-direction dictionary whose
 * entry sets the animator controller, circle position, three sprites and their flips; this is
 * applied from OnValidate. ApplyFromSaveData sets colour, animator flags and idle animation
 * depending on whether this circle and its opposite circle have mana flames.
 */
using System;
using NaughtyAttributes;
using TalviNex.Core.Animation;
using UnityEngine;

namespace TalviNex
{
    public class BubbleCircle : BubbleCircleBase
    {
        [Label("화살표 방향 (8방향)")]
        [SerializeField]
        private ArrowDirection _arrowDirection;

        [Label("방향별 정보")]
        [SerializeField]
        private ArrowDirectionInfoDictionary _arrowDirectionInfoDictionary;

        /// <summary>
        /// Carriers spawned from this circle use the BubbleCircle source, so they wait for
        /// activation and pop at the end of a carry.
        /// </summary>
        internal override BubbleCarrier.RequestSource _requestSource => BubbleCarrier.RequestSource.BubbleCircle;

        /// <summary>
        /// Flags so that diagonals are combinations: Left | Up = 1 | 4 = 5, giving four single and
        /// four combined directions.
        /// </summary>
        [Flags]
        public enum ArrowDirection
        {
            Left = 1 << 0,
            Right = 1 << 1,
            Up = 1 << 2,
            Down = 1 << 3
        }

        /// <summary>
        /// Keyed by the exact flag combination, so a diagonal needs its own entry rather than
        /// falling back to a single direction.
        /// </summary>
        [Serializable]
        public class ArrowDirectionInfoDictionary : SerializableDictionary<ArrowDirection, ArrowDirectionalInfo>
        {
        }

        [Serializable]
        public class ArrowDirectionalInfo
        {
            [AllowNesting]
            [Label("애니메이터 컨트롤러")]
            [SerializeField]
            private RuntimeAnimatorController _runtimeAnimatorController;

            [AllowNesting]
            [Label("마법진 로컬 위치")]
            [SerializeField]
            private Vector3 _circleLocalPosition;

            [SerializeField]
            private bool _flipX;

            [SerializeField]
            private bool _flipY;

            [AllowNesting]
            [Label("바디 스프라이트")]
            [SerializeField]
            private Sprite _bodySprite;

            [AllowNesting]
            [Label("컬러 스프라이트")]
            [SerializeField]
            private Sprite _colorSprite;

            [AllowNesting]
            [Label("라이트 스프라이트")]
            [SerializeField]
            private Sprite _lightSprite;

            /// <summary>
            /// One flip setting applies to all three sprite renderers, so the body, colour and
            /// light layers always mirror together.
            /// </summary>
            internal void ApplyTo(ArrowVisualComponents components)
            {
                components._animator.runtimeAnimatorController = _runtimeAnimatorController;
                components._transform.localPosition = _circleLocalPosition;

                SpriteRenderer bodySpriteRenderer = components._bodySpriteRenderer;
                SpriteRenderer colorSpriteRenderer = components._colorSpriteRenderer;
                SpriteRenderer lightSpriteRenderer = components._lightSpriteRenderer;

                bodySpriteRenderer.sprite = _bodySprite;
                colorSpriteRenderer.sprite = _colorSprite;
                lightSpriteRenderer.sprite = _lightSprite;

                ApplyFlipTo(bodySpriteRenderer);
                ApplyFlipTo(colorSpriteRenderer);
                ApplyFlipTo(lightSpriteRenderer);

                return;

                void ApplyFlipTo(SpriteRenderer spriteRenderer)
                {
                    spriteRenderer.flipX = _flipX;
                    spriteRenderer.flipY = _flipY;
                }
            }
        }

        private void OnValidate()
        {
            UpdateDirection();
        }

        /// <summary>
        /// If the dictionary has no entry for the current direction, the visuals are left
        /// unchanged.
        /// </summary>
        private void UpdateDirection()
        {
            if (_arrowDirectionInfoDictionary.TryGetValue(_arrowDirection, out ArrowDirectionalInfo info))
            {
                info.ApplyTo(_arrowVisualComponents);
            }
        }

        /// <summary>
        /// Nothing changes unless the save data says this circle had a mana flame.
        /// </summary>
        internal void ApplyFromSaveData(BubbleCircleSaver.SaveData saveData)
        {
            _hasManaFlame = saveData.HasManaFlame;

            if (_hasManaFlame)
            {
                SetColor(_onColor);
                _manaFlamePartSnapper.gameObject.SetActive(false);
                SetBoolForAnimators(_hasManaFlameHash, true);

                // With an opposite circle, the complete idle plays if either circle has a flame,
                // from the save or from the opposite's initial state.
                if (_oppositeBubbleCircle)
                {
                    SetBoolForAnimators(_hasOppositeBubbleCircleHash, true);
                    if (saveData.HasOppositeBubbleCircleManaFlame || _oppositeBubbleCircle.HasInitialManaFlame)
                    {
                        SetBoolForAnimators(_hasManaFlameInOppositeBubbleCircleHash, true);
                        PlayForAnimators(ON_IDLE_ANIMATION_NAME);
                    }
                    else
                    {
                        // Otherwise the fail colour overrides the on colour set above, and the
                        // incomplete idle plays.
                        SetColor(_failColor);
                        PlayForAnimators(ON_IDLE_INCOMPLETE_ANIMATION_NAME);
                    }
                }
                else
                {
                    PlayForAnimators(ON_IDLE_ANIMATION_NAME);
                }

                // The disappear group is hidden at once rather than animated, since the state is
                // being restored on load.
                _disappearGroup.DisappearImmediately();

                _onLoadTurnOnCompletedManaFlame?.Invoke(this);
            }
        }
    }
}

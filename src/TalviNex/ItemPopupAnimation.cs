/*
 * Animates an item image popping out of this object. SetupStartArguments picks a random spawn
 * point and a horizontal direction; AnimationCoroutine then moves a preview sprite along that
 * direction while a vertical speed under gravity lifts it and brings it back down to the target
 * depth. In simulation mode no sprite is created, and each position is reported through a callback
 * with a fixed time step. When not heading toward the interactor, a per-frame circle cast against
 * the invalid-location layers stops horizontal travel at obstacles.
 */
using System.Collections;

using TalviNex.Layered2DSystem;

using UnityEngine;

namespace TalviNex
{
    public class ItemPopupAnimation : ItemDropAnimation<ItemPopupAnimationStartArguments>
    {
        /// <summary>
        /// Shared by all instances; a single cast reports at most 10 hits.
        /// </summary>
        private static RaycastHit2D[] _towardCastResults = new RaycastHit2D[10];
        
        [SerializeField]
        protected float _speed = 3f;
        [SerializeField]
        private float _height = 4f;
        [SerializeField]
        private float _gravity = -9.8f;
        
        [SerializeField]
        private bool _playerTowards = true;
        [NaughtyAttributes.InfoBox("Player Towards를 사용하면 드롭 불가 레이어를 무시하게 됩니다.", NaughtyAttributes.EInfoBoxType.Warning)]
        [SerializeField]
        private Vector2 _randomRange = Vector2.one;
        
        [SerializeField]
        private Bounds _spawnBounds;
        [SerializeField, Range(-5f, 0f)]
        private float _targetZ;

        private void OnValidate()
        {
            // Spawn offsets use only x and y, so the bounds' z extent is kept at 0.
            Vector3 min = _spawnBounds.min;
            Vector3 max = _spawnBounds.max;

            if (min.z != 0 || max.z != 0)
            {
                min.z = 0f;
                max.z = 0f;
                _spawnBounds.SetMinMax(min, max);
            }
        }
        
        protected override void SetupStartArguments(ItemPopupAnimationStartArguments target)
        {
            target.SpawnPosition = transform.position + new Vector3(Random.Range(_spawnBounds.min.x, _spawnBounds.max.x), Random.Range(_spawnBounds.min.y, _spawnBounds.max.y), 0);
            
            if (_playerTowards)
            {
                // The jitter box is centred on the interactor: _randomRange (1, 1) offsets the
                // target by up to 0.5 on each axis.
                Vector2 lowRange = -_randomRange * 0.5f;
                Vector2 highRange = _randomRange * 0.5f;
                Vector2 targetPosition = (Vector2)InteractorPosition + new Vector2(Random.Range(lowRange.x, highRange.x), Random.Range(lowRange.y, highRange.y));

                target.Direction = (targetPosition - (Vector2)target.SpawnPosition).normalized;
            }
            else
            {
                // Uniform random heading in degrees, converted to a unit vector.
                float angle = Random.value * 360;
                target.Direction = new Vector2(Mathf.Cos(angle * Mathf.Deg2Rad), Mathf.Sin(angle * Mathf.Deg2Rad));
            }
        }
        protected override IEnumerator AnimationCoroutine(ItemPopupAnimationStartArguments args, bool isSimulation = false)
        {
            GameObject previewObject = null;
            if (!isSimulation)
            {
                SpriteRenderer spriteRenderer = CreatePreviewObject(args.Image, args.SpawnPosition);
                previewObject = spriteRenderer.gameObject;

                // Sprites heading down or sideways sort 2 above their initial order; those heading
                // up sort 2 below.
                if (args.Direction.y <= 0)
                {
                    spriteRenderer.sortingOrder += 2;
                }
                else
                {
                    spriteRenderer.sortingOrder -= 2;
                }
            }

            Vector3 moveAmount = Vector3.zero;
            float height = 0;
            // _height is the initial vertical speed rather than a height. With 4 and gravity -9.8,
            // the item peaks near 0.82 units after about 0.41 s and reaches a _targetZ of 0 after
            // about 0.82 s; a negative _targetZ lets it fall further.
            float highestHeight = _height;
            ContactFilter2D contactFilter = new ContactFilter2D
            {
                layerMask = args.InvalidLocationLayers,
                useLayerMask = true,
                useTriggers = false,
            };

            while (true)
            {
                float deltaTime = isSimulation ? SIMULATION_DELTA_TIME : UnityEngine.Time.deltaTime;
                
                height += highestHeight * deltaTime;
                highestHeight += _gravity * deltaTime;
                
                if (height <= _targetZ)
                {
                    break;
                }

                Vector3 spawnF = args.SpawnPosition + moveAmount;
                if (args.UseSelfZPosition)
                {
                    spawnF.z = transform.position.z;
                }

                bool isHitSomething = false;
                if (!_playerTowards)
                {
                    // The cast covers this frame's travel distance with radius 0.1 at the item's
                    // depth. Any hit the arguments do not mark as ignorable stops horizontal
                    // movement for this frame, while the vertical arc continues.
                    int hitCount = Layered2DPhysics.CircleCast(spawnF.z, spawnF, 0.1f, args.Direction, contactFilter, _towardCastResults, _speed * deltaTime);
                    if (hitCount > 0)
                    {
                        for (int i = 0; i < hitCount; i++)
                        {
                            RaycastHit2D castResult = _towardCastResults[i];
                            if (castResult)
                            {
                                if (!args.IsIgnorableCollider(castResult.collider))
                                {
                                    isHitSomething = true;
                                    break;
                                }
                            }
                        }
                    }
                }

                if (!isHitSomething)
                {
                    moveAmount += args.Direction * (_speed * deltaTime);
                }

                moveAmount.z = -height;

                // Subtracting up times z raises y by the current height while z sits at -height.
                // Example: height 0.5 draws the sprite 0.5 above its ground point, at a z 0.5
                // lower.
                Vector3 spawnSize = args.SpawnPosition + moveAmount - Vector3.up * moveAmount.z;
                if (isSimulation)
                {
                    args.SimulatePositionTickCallback?.Invoke(spawnSize);
                }
                else
                {
                    previewObject.transform.position = spawnSize;
                }
                
                yield return null;
            }

            // The landing frame's position is never applied, so the callback gets the last drawn
            // position. Unity defers Destroy to the end of the frame, so the transform is still
            // readable after the call. Simulation runs invoke no FinishCallback.
            if (!isSimulation)
            {
                Destroy(previewObject);
                args.FinishCallback?.Invoke(previewObject.transform.position);
            }
        }
    }
}

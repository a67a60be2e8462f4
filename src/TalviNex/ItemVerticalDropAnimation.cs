/*
 * Animates an item falling straight down from a random point in a spawn area. It starts at rest at
 * the bounds' centre height and accelerates under gravity until it reaches the target height.
 * Along the way it moves a preview sprite or, in simulation, reports each position through a
 * callback using a fixed time step.
 */
using System.Collections;

using UnityEngine;

namespace TalviNex
{
    public class ItemVerticalDropAnimation : ItemDropAnimation<ItemDropAnimationStartArguments>
    {
        [SerializeField]
        private float _gravity = -9.8f;
        
        [SerializeField]
        private Bounds _spawnBounds;
        [SerializeField]
        private float _targetHeight;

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
        
        protected override void SetupStartArguments(ItemDropAnimationStartArguments target)
        {
            target.SpawnPosition = transform.position + new Vector3(Random.Range(_spawnBounds.min.x, _spawnBounds.max.x), Random.Range(_spawnBounds.min.y, _spawnBounds.max.y), 0);
        }
        protected override IEnumerator AnimationCoroutine(ItemDropAnimationStartArguments args, bool isSimulation = false)
        {
            GameObject previewObject = null;
            
            if (!isSimulation)
            {
                SpriteRenderer spriteRenderer = CreatePreviewObject(args.Image, args.SpawnPosition);
                previewObject = spriteRenderer.gameObject;
            }

            Vector3 moveAmount = Vector3.zero;
            // Example: a bounds centre y of 2, a target height of 0 and gravity -9.8 land after
            // roughly 0.64 s.
            float height = _spawnBounds.center.y;
            float velocity = 0;
            
            while (true)
            {
                float deltaTime = isSimulation ? SIMULATION_DELTA_TIME : UnityEngine.Time.deltaTime;
                
                height += velocity * deltaTime;
                velocity += _gravity * deltaTime;
                
                if (height <= _targetHeight)
                {
                    break;
                }

                // The y offset falls along with the height, and z tracks -height, so the sprite
                // drops on screen while its depth moves toward -_targetHeight.
                moveAmount += Vector3.up * (velocity * deltaTime);
                moveAmount.z = -height;

                Vector3 position = args.SpawnPosition + moveAmount;
                
                if (isSimulation)
                {
                    args.SimulatePositionTickCallback?.Invoke(position);
                }
                else
                {
                    previewObject.transform.position = position;
                }
                
                yield return null;
            }
            
            // FinishCallback receives the last drawn position, since the landing frame is not
            // applied, and it is skipped in simulation.
            if (!isSimulation)
            {
                Destroy(previewObject);
                args.FinishCallback?.Invoke(previewObject.transform.position);
            }
        }
    }
}

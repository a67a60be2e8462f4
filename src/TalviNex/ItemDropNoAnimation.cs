/*
 * Drop animation with no motion: the item appears at once at a random point inside a box around
 * this object.
 */
using System;
using System.Collections;
using UnityEngine;

namespace TalviNex
{
    public class ItemDropNoAnimation : ItemDropAnimation<ItemDropAnimationStartArguments>
    {
        [SerializeField] private Bounds _spawnBounds;

        protected override void SetupStartArguments(ItemDropAnimationStartArguments target)
        {
            // Each axis is drawn uniformly between the bounds' min and max and added to this
            // position; bounds from -1 to 1 on x give an x offset in that range.
            target.SpawnPosition =
                transform.position + new Vector3(
                    UnityEngine.Random.Range(_spawnBounds.min.x, _spawnBounds.max.x),
                    UnityEngine.Random.Range(_spawnBounds.min.y, _spawnBounds.max.y),
                    UnityEngine.Random.Range(_spawnBounds.min.z, _spawnBounds.max.z));
        }

        protected override IEnumerator AnimationCoroutine(ItemDropAnimationStartArguments args, bool isSimulation = false)
        {
            if (isSimulation)
            {
                args.SimulatePositionTickCallback?.Invoke(args.SpawnPosition);
            }
            else
            {
                args.FinishCallback?.Invoke(args.SpawnPosition);
            }

            yield break;
        }
    }
}

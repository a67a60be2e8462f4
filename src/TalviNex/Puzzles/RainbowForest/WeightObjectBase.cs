/*
 * Declares the contract a rainbow forest weight object implements: a weight plus four callbacks
 * the puzzle prop sends through IWeightObjectEvent. Hang and release must be implemented, while
 * move-down-finished and success default to doing nothing.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace TalviNex.Puzzles.RainbowForest
{
    public abstract class WeightObjectBase : MonoBehaviour, IWeightObjectEvent
    {
        /// <summary>
        /// The setter is protected so only subclasses can change the weight, as WeightPlayer does
        /// when a status effect is applied or removed.
        /// </summary>
        public abstract Weight Weight { get; protected set; }

        public abstract void OnHang(Transform puzzlePropTransform, Transform hangingPointTransform);
        public abstract void OnRelease(Transform puzzlePropTransform, Vector2 landingPoint);
        public virtual void OnPuzzleMoveDownFinished(Transform puzzlePropTransform) {}
        public virtual void OnSuccess(Transform puzzlePropTransform) {}
    }
}

/*
 * Defines a weight object that can be hung on and released from a rainbow forest puzzle prop. The
 * prop bridge calls its four callbacks in sequence. Hanging disables the prop's named interaction
 * children, emits a signal carrying the weight, parents the object to the hanging point and blocks
 * grabbing. Releasing emits the release signal and swaps the sprite back. Grabbing returns when
 * the prop finishes moving down and is blocked again on success.
 */
using NaughtyAttributes;
using NodeCanvas.Framework;
using TalviNex.Grabbing;
using UnityEngine;
using UnityEngine.EventSystems;

namespace TalviNex.Puzzles.RainbowForest
{
    internal class WeightObject : WeightObjectBase
    {
        [SerializeField] private SignalDefinition _hangingSignal;
        [SerializeField] private SignalDefinition _releaseSignal;

        [field: SerializeField]
        [field: Label("무게")]
        public override Weight Weight { get; protected set; } = Weight.Light;

        [SerializeField] private GrabbableObject _grabbableObject;
        [SerializeField] private SpriteRenderer _weightSpriteRenderer;
        [SerializeField] private Sprite _hungSprite;
        [SerializeField] private Sprite _releasedSprite;

        public override void OnHang(Transform puzzlePropTransform, Transform hangingPointTransform)
        {
            // The prop's children are found by exact name, so renaming "Hang Interactable" or
            // "GrabbableObjectSnapArea" in the prefab affects this step.
            puzzlePropTransform.Find("Hang Interactable").gameObject.SetActive(false);
            puzzlePropTransform.Find("GrabbableObjectSnapArea").gameObject.SetActive(false);

            // The signal carries the weight so listeners can respond to how heavy the hung object
            // is.
            _hangingSignal.Invoke(transform, puzzlePropTransform, false, this, Weight);

            // Keeping the world position avoids a jump, and afterward the object follows the
            // hanging point as it moves.
            transform.SetParent(hangingPointTransform, true);

            // The hung object cannot be grabbed off until OnPuzzleMoveDownFinished allows it
            // again.
            _grabbableObject.InteractableEnabled = false;
            _weightSpriteRenderer.sprite = _hungSprite;
        }

        public override void OnRelease(Transform puzzlePropTransform, Vector2 landingPoint)
        {
            _releaseSignal.Invoke(transform, puzzlePropTransform, false);

            transform.parent.SetParent(null, true);

            _weightSpriteRenderer.sprite = _releasedSprite;
        }

        public override void OnPuzzleMoveDownFinished(Transform puzzlePropTransform)
        {
            // Re-enables grabbing and the prop's trigger area so the object can be taken back once
            // the prop is down.
            _grabbableObject.InteractableEnabled = true;
            puzzlePropTransform.Find("GrabbableObjectTriggerArea").gameObject.SetActive(true);
        }

        public override void OnSuccess(Transform puzzlePropTransform)
        {
            _grabbableObject.InteractableEnabled = false;
        }
    }
}

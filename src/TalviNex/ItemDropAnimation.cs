/*
 * Picks a landing spot for a dropped item and then plays the drop animation there. A subclass
 * fills the start arguments and supplies a coroutine. Before the real run, FindSafeStartArguments
 * runs that coroutine in simulation mode and snaps the end point it reports. It rerolls the
 * arguments until that point lies outside every non-ignored collider on the invalid layers, or
 * until MAX_SIMULATION_COUNT tries are used up.
 */
using System;
using TalviNex.Layered2DSystem;
using UnityEngine;

namespace TalviNex
{
    public class ItemDropAnimationStartArguments
    {
        public LayerMask InvalidLocationLayers;
        public bool UseSelfZPosition;
        public Vector3 SpawnPosition;
        public Collider2D[] IgnoreInvalidLocationColliders;
        public Sprite Image;
        public Action<Vector3> SimulatePositionTickCallback;
        public Action<Vector3> FinishCallback;

        public bool IsIgnorableCollider(Collider2D collider)
        {
            // A collider counts as ignorable only if it appears in IgnoreInvalidLocationColliders;
            // the array must not be null.
            return Array.IndexOf(IgnoreInvalidLocationColliders, collider) != -1;
        }
    }

    public abstract class ItemDropAnimation : MonoBehaviour
    {
        protected const float SIMULATION_DELTA_TIME = 1f / 60f;
        /// <summary>
        /// Upper bound on rerolled spawn attempts in FindSafeStartArguments, so a spot surrounded
        /// by invalid area still returns after 50 simulations.
        /// </summary>
        protected const int MAX_SIMULATION_COUNT = 50;

        /// <summary>
        /// Set by ItemDropper just before Animate when an interactor is known; otherwise it keeps
        /// its previous value.
        /// </summary>
        internal Vector3 InteractorPosition = Vector3.zero;

        public abstract void Animate(ItemDropper sender, Sprite image, Action<Vector3> onAnimationEnd);
    }

    /// <summary>
    /// 드롭 애니메이션을 처리할 때 더 편리하게 작성할 수 있는 헬퍼입니다.
    /// </summary>
    /// <typeparam name="TAnimationStartArgs"></typeparam>
    public abstract class ItemDropAnimation<TAnimationStartArgs> : ItemDropAnimation
        where TAnimationStartArgs : ItemDropAnimationStartArguments, new()
    {
        [SerializeField] private int _previewLayer = 15;

        /// <summary>
        /// 애니메이션이 시작될 때 SpawnPosition, SimulatePositionTickCallback를 설정해야 합니다.
        /// </summary>
        /// <param name="target"></param>
        protected abstract void SetupStartArguments(TAnimationStartArgs target);

        /// <summary>
        /// 실제 에니메이션 작동 코루틴 <br/>
        /// SetupStartArguments에서 지정된 정보에 따라 작동됩니다.
        /// </summary>
        /// <param name="args"></param>
        /// <returns></returns>
        protected abstract System.Collections.IEnumerator AnimationCoroutine(TAnimationStartArgs args, bool isSimulation = false);
        /// <summary>
        /// 레거시 호환
        /// </summary>
        /// <param name="image"></param>
        /// <param name="onAnimationEnd"></param>
        [Obsolete("레거시 지원(UnityEvent 등)을 위해 남아있는 메서드입니다.")]
        public void Animate(Sprite image, Action<Vector3> onAnimationEnd)
        {
            // Looks up the ItemDropper on this same GameObject, so the layer and collider settings
            // come from it.
            Animate(GetComponent<ItemDropper>(), image, onAnimationEnd.Invoke);
        }
        public sealed override void Animate(ItemDropper sender, Sprite image, Action<Vector3> animationFinishCallback)
        {
            var args = FindSafeStartArguments(sender);
            args.Image = image;
            args.FinishCallback = animationFinishCallback;

            StartCoroutine(AnimationCoroutine(args));
        }
        public TAnimationStartArgs FindSafeStartArguments(ItemDropper sender)
        {
            var args = new TAnimationStartArgs()
            {
                InvalidLocationLayers = sender.InvalidLocationLayers,
                UseSelfZPosition = sender.UseSelfZPosition,
                IgnoreInvalidLocationColliders = sender.IgnorableInvalidLocationColliders,
            };

            // A layer mask of Nothing disables the search: the arguments are set up once and used
            // as they are.
            if (args.InvalidLocationLayers == default)
            {
                SetupStartArguments(args);
                return args;
            }

            int _overlapFindLocationCount = 0;
            Vector3 dropPosition = Vector3.zero;
            // Each simulated tick moves dropPosition to the reported point and draws that step in
            // the scene view for ten seconds, so after a run dropPosition holds the last reported
            // position.
            args.SimulatePositionTickCallback = (currentPosition) =>
            {
                Debug.DrawLine(dropPosition, currentPosition, Color.blue, 10);
                dropPosition = currentPosition;
            };

            bool OverlapTest(Collider2D collider, Vector3 position)
            {
                // Point tests run on polygon geometry: an Outlines composite is switched to
                // Polygons for the test and switched back afterward, so a point inside the shape
                // counts as overlapping.
                if (collider is CompositeCollider2D composite)
                {
                    var isOutlines = composite.geometryType == CompositeCollider2D.GeometryType.Outlines;
                    if (isOutlines)
                    {
                        composite.geometryType = CompositeCollider2D.GeometryType.Polygons;
                    }
                    var result = composite.OverlapPoint(position);
                    if (isOutlines)
                    {
                        composite.geometryType = CompositeCollider2D.GeometryType.Outlines;
                    }
                    return result;
                }

                return collider.OverlapPoint(position);
            }

            void DrawLocation(Vector3 point, Color color)
            {
                Vector3 left = (Vector3.left + Vector3.up), right = (Vector3.right + Vector3.up);

                Debug.DrawRay(point + right * .5f, -right, color, 10);
                Debug.DrawRay(point + left * .5f, -left, color, 10);
            }

            var filter = new ContactFilter2D()
            {
                layerMask = args.InvalidLocationLayers,
                useLayerMask = true,
                useTriggers = false
            };
            
            while (_overlapFindLocationCount < MAX_SIMULATION_COUNT)
            {
                // Called on every attempt, so a subclass with random placement gives a new
                // candidate each time.
                SetupStartArguments(args);
                dropPosition = args.SpawnPosition;
                
                var coroutine = AnimationCoroutine(args, true);
                
                // Runs the simulation synchronously: each yielded value is skipped rather than
                // waited on.
                while (coroutine.MoveNext()) { }
                // The spot checked is the one ItemDropper places the item at: snapped to its 16-pixel grid.
                dropPosition = new PixelGrid.PixelGridSnapper().SnapToGrid(dropPosition);

                if (args.UseSelfZPosition)
                {
                    dropPosition.z = transform.position.z;
                }

                // Gathers candidates within a radius of 2 around the point on the point's z layer,
                // at most 10 because of the shared buffer; each candidate then gets an exact point
                // test.
                int resultCount = Layered2DPhysics.OverlapCircle(dropPosition.z, dropPosition, 2, filter, _nearestInvalidLocationColliders);

                var success = false;

                for (var i = 0; i < resultCount; i++)
                {
                    var target = _nearestInvalidLocationColliders[i];

                    if (args.IsIgnorableCollider(target)) continue;
                    if (OverlapTest(target, dropPosition))
                    {
                        success = true;
                        break;
                    }
                }
                
                // No blocking collider contains the point, so these arguments are kept. Otherwise
                // the spot is marked red and another attempt begins; after the last attempt, the
                // arguments of that final try are returned anyway.
                if (success == false)
                {
                    DrawLocation(dropPosition, Color.green);
                    break;
                }

                DrawLocation(dropPosition, Color.red);
                _overlapFindLocationCount++;
            }

            // Cleared so only the simulation feeds dropPosition; the real run gets no tick
            // callback.
            args.SimulatePositionTickCallback = null;
            return args;
        }

        protected SpriteRenderer CreatePreviewObject(Sprite sprite, Vector3 position)
        {
            var go = new GameObject("ItemDropPreviewer (Auto Created)");
            go.transform.SetParent(transform, false);
            go.layer = _previewLayer;

            var _spriteRenderer = go.AddComponent<SpriteRenderer>();

            // Each preview gets its own material instance built from the URP 2D sprite-lit shader,
            // drawn on the Entity sorting layer as a child of this object.
            _spriteRenderer.material = new Material(Shader.Find("Universal Render Pipeline/2D/Sprite-Lit-Default"));
            _spriteRenderer.sprite = sprite;
            _spriteRenderer.sortingLayerName = "Entity";

            go.transform.position = position;

            return _spriteRenderer;
        }
        /// <summary>
        /// Static, so every drop animation shares one ten-slot buffer; overlap results past the
        /// tenth are not examined.
        /// </summary>
        private static Collider2D[] _nearestInvalidLocationColliders = new Collider2D[10];
    }
}

/*
 * Presents broomstick riding in response to the calls VehicleController makes through
 * VehicleVisual. For each state it plays a driver animator state under the "Riding" sub-state
 * machine and fires a vehicle animator trigger of the same base name. It copies the look direction
 * to the driver, vehicle and wind animators, tints four sprite renderers with the database
 * breakdown color, and tells BroomstickEffector which one particle system to run. Mount and
 * Dismount spawn the mount effects, copying the player's recent sprite mask interaction onto them.
 * Mount also passes that interaction to a child ISpriteMaskReceiver. The move, boost and breakdown
 * events fire mainly when the input direction changes.
 */
using UnityEngine;
using TalviNex.SpriteMaskArea;
using TalviNex.Core.ContentDatabase;

namespace TalviNex
{
    public class BroomstickVisual : VehicleVisual
    {
        const string STANDING_ANIMATION_STATE_NAME = "Standing";
        const string MOVING_ANIMATION_STATE_NAME = "Moving";
        const string BOOSTING_ANIMATION_STATE_NAME = "Boosting";
        const string DRIVER_ANIMATOR_SUB_STATE_MACHINE_NAME = "Riding";

        [SerializeField] BroomstickEffector _effector;
        [SerializeField] Animator _windFxAnimator;
        [SerializeField] GameObject _mountFxPrefab;
        [SerializeField] GameObject _mountFxParticle;
        [SerializeField] GameObject _collisionFxPrefab;
        [SerializeField] AnimatorSynchronizer _animatorSynchronizer;
        [SerializeField] SpriteRenderer _bodyFront;
        [SerializeField] SpriteRenderer _bodyBehind;
        [SerializeField] SpriteRenderer _partsA;
        [SerializeField] SpriteRenderer _partsB;

        private ISpriteMaskReceiver _spriteMaskReceiver;
        /// <summary>
        /// Kept as a Component so that Unity's destroyed-object null check works, because a plain
        /// interface reference would not report a destroyed component as null.
        /// </summary>
        private Component _spriteMaskReceiverPtr;

        private IRecentSpriteMaskInteraction _cachedRecentSpriteMaskInteraction;
        private Component _cachedRecentSpriteMaskInteractionPtr;
        /// <summary>
        /// Fetched lazily from the player character's GameObject and fetched again whenever the
        /// cached component is missing or destroyed.
        /// </summary>
        private IRecentSpriteMaskInteraction _recentSpriteMaskInteraction
        {
            get
            {
                if (!_cachedRecentSpriteMaskInteractionPtr)
                {
                    _cachedRecentSpriteMaskInteraction =
                        PlayerCharacterFinder.GameObject.GetComponent<IRecentSpriteMaskInteraction>();
                    _cachedRecentSpriteMaskInteractionPtr = _cachedRecentSpriteMaskInteraction as Component;
                }

                return _cachedRecentSpriteMaskInteraction;
            }
        }

        public BroomstickEffector Effector { get => _effector; set { _effector = value; } }
        public GameObject MountFxPrefab { get => _mountFxPrefab; set { _mountFxPrefab = value; } }
        public GameObject MountFxParticle { get => _mountFxParticle; set { _mountFxParticle = value; } }

        private Vector2 _previousInput = Vector2.zero;
        /// <summary>
        /// Set by every non-braking, non-boost Move. It makes the next boost frame fire the boost
        /// event even when the input direction has not changed.
        /// </summary>
        private bool _boostFlag = false;

        /// <summary>
        /// Starts false, matching the renderers' assumed white tint. The color is only rewritten
        /// when the breakdown state changes.
        /// </summary>
        private bool _isBreakdown = false;
        private Color _breakKDownColor;

        #region 인터페이스 구현
        public override void Initialize(GameObject driver, GameObject vehicle)
        {
            base.Initialize(driver, vehicle);

            // The breakdown tint is read once from the database table and reused on every state
            // change.
            _breakKDownColor = ContentDatabaseHandler.GetTable<BroomstickDataTableAsset>().BreakdownColor;

            // The synchronizer is given the driver for use in Mount and Dismount.
            _animatorSynchronizer.SetMainAnimator(driver);
        }

        public override void Mount(Vector2 input, bool isBreakdown)
        {
            // Synchronizes first, then sets direction and state, so the driver's riding pose
            // matches the broomstick's first frame.
            _animatorSynchronizer.Synchronize();
            SetAnimatorDirection(input);
            SetVisual(STANDING_ANIMATION_STATE_NAME, isBreakdown);
            PlayMountEffect();
            // Mounting always starts with every particle system stopped, and Move enables the
            // right one afterwards.
            _effector.StopAllEffectors();

            {
                var recentInteraction = _recentSpriteMaskInteraction;
                // The child receiver is looked up once and looked up again only after it has been
                // destroyed.
                if (!_spriteMaskReceiverPtr)
                {
                    _spriteMaskReceiver = GetComponentInChildren<ISpriteMaskReceiver>();
                    _spriteMaskReceiverPtr = _spriteMaskReceiver as Component;
                }

                // Both the interface casts and the cached pointers must pass Unity's null test
                // before the mask interaction is copied.
                if (recentInteraction as Component && _cachedRecentSpriteMaskInteractionPtr
                    && _spriteMaskReceiver as Component && _spriteMaskReceiverPtr)
                {
                    _spriteMaskReceiver.SetSpriteMask(recentInteraction.RecentSpriteMaskInteraction);
                }
            }
        }

        public override void Dismount()
        {
            // Plays the plain "Standing" state rather than the Riding sub-state version, which
            // takes the driver out of the riding animations.
            _driverAnimator.Play(STANDING_ANIMATION_STATE_NAME);
            _animatorSynchronizer.Unsynchronize();
            PlayMountEffect();
        }

        private void PlayMountEffect()
        {
            var recentInteraction = _recentSpriteMaskInteraction;
            {
                // The mount prefab is always spawned at this position, and the particle prefab
                // only when one is assigned.
                var effector = EffectManager.PlayEffect(_mountFxPrefab, null, this.transform.position, Vector3.zero);
                var renderer = effector.GetComponentInChildren<SpriteRenderer>();

                if (recentInteraction != null && renderer)
                {
                    renderer.maskInteraction = recentInteraction.RecentSpriteMaskInteraction;
                }
            }
            if (_mountFxParticle)
            {
                var effector = EffectManager.PlayEffect(_mountFxParticle, null, this.transform.position, Vector3.zero);
                var renderer = effector.GetComponentInChildren<ParticleSystemRenderer>();

                if (recentInteraction != null && renderer)
                {
                    renderer.maskInteraction = recentInteraction.RecentSpriteMaskInteraction;
                }
            }
        }

        public override void Idle(Vector2 input, bool isBreakdown)
        {
            // Idle stops the wind effect and every particle system and shows the Standing pose,
            // leaving the look direction as it was.
            _windFxAnimator.Play("Stop");
            SetVisual(STANDING_ANIMATION_STATE_NAME, isBreakdown);

            _effector.StopAllEffectors();
        }

        public override void Move(Vector2 input, bool isBoosting, bool isBraking, bool isBreakdown)
        {
            var bodyVisual = MOVING_ANIMATION_STATE_NAME;
            var fxVisual = "Stop";
            // Everything is stopped first, so only the single system enabled below stays
            // requested, given the effector's record of the latest request.
            _effector.StopAllEffectors();

            // Braking wins over boost: it shows the Standing body with no particles and fires no
            // event, and it leaves the boost flag unchanged.
            if (isBraking)
            {
                bodyVisual = STANDING_ANIMATION_STATE_NAME;
            }
            else if (isBoosting && !isBreakdown)
            {
                bodyVisual = BOOSTING_ANIMATION_STATE_NAME;
                fxVisual = "Play";

                _effector.PlayOrStopBoostEffector(true);

                // For example, holding boost in the same direction fires the event once. Turning
                // while boosting, or re-entering boost after plain movement, fires it again.
                if (input != _previousInput || _boostFlag)
                {
                    _onBoost.Invoke();
                    _boostFlag = false;
                }
            }
            else
            {
                if (isBreakdown)
                { _effector.PlayOrStopBreakDownEffector(true); }
                else
                { _effector.PlayOrStopMoveEffector(true); }

                // Move and breakdown events fire only when the input direction changes, not on
                // every frame of movement.
                if (input != _previousInput)
                {
                    if (isBreakdown) { _onBreakdown.Invoke(); }
                    else { _onMove.Invoke(); }
                }

                _boostFlag = true;
            }

            _windFxAnimator.Play(fxVisual);
            SetVisual(bodyVisual, isBreakdown);
            SetAnimatorDirection(input);
            _previousInput = input;
        }

        public override void OnCollision(Collision2D other)
        {
            // The collision effect is placed at the first contact point. VehicleController calls
            // this only for impacts above its speed threshold.
            EffectManager.PlayEffect(_collisionFxPrefab, null, other.GetContact(0).point, Vector3.zero);
        }
        #endregion

        private void SetAnimatorDirection(Vector2 direction)
        {
            // A zero vector is ignored, so the animators keep facing the last non-zero direction.
            if (direction.Equals(Vector2.zero)) { return; }

            _driverAnimator.SetFloat(_lookXHash, direction.x);
            _driverAnimator.SetFloat(_lookYHash, direction.y);

            _vehicleAnimator.SetFloat(_lookXHash, direction.x);
            _vehicleAnimator.SetFloat(_lookYHash, direction.y);

            _windFxAnimator.SetFloat(_lookXHash, direction.x);
            _windFxAnimator.SetFloat(_lookYHash, direction.y);
        }

        private void SetVisual(string stateName, bool isBreakdown)
        {
            SetDriverVisual(stateName, isBreakdown);
            SetBroomstickVisual(stateName, isBreakdown);
        }

        private void SetDriverVisual(string stateName, bool isBreakdown)
        {
            // For example, "Moving" with breakdown plays "Riding.Broomstick_BreakDown_Moving", and
            // without breakdown it plays "Riding.Broomstick_Moving".
            stateName = isBreakdown
                ? $"{DRIVER_ANIMATOR_SUB_STATE_MACHINE_NAME}.Broomstick_BreakDown_{stateName}"
                : $"{DRIVER_ANIMATOR_SUB_STATE_MACHINE_NAME}.Broomstick_{stateName}";

            _driverAnimator.Play(stateName);
        }

        private void SetBroomstickVisual(string stateName, bool isBreakdown)
        {
            // The vehicle animator is driven by a trigger whose name matches the base state name,
            // not by playing a state directly.
            _vehicleAnimator.SetTrigger(stateName);
            SetBroomstickRendererColor(isBreakdown);
        }

        private void SetBroomstickRendererColor(bool isBreakdown)
        {
            if (_isBreakdown == isBreakdown) { return; }

            _isBreakdown = isBreakdown;

            // All four renderers get the same color in one chained assignment.
            void SetColor(Color color) => _bodyFront.color = _bodyBehind.color = _partsA.color = _partsB.color = color;
            SetColor(_isBreakdown ? _breakKDownColor : Color.white);
        }
    }
}

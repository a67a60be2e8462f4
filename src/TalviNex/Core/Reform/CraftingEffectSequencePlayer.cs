/*
 * Plays the success animations for reform, crafting and repair actions, handing them to those
 * systems as coroutines. SetContext registers one sequence per animation state, and OnDestroy
 * clears each registration. While a sequence runs, the interactable object is hidden and the
 * acceleration action is bound. Input is also blocked through GameInputManager, using the
 * acceleration action's id. Each acceleration press raises the Animator "Speed" parameter for a
 * short window that the press restarts.
 */
using System.Collections;
using TalviNex.Core.Animation;
using TalviNex.Core.CollectiblesCraftingSystem;
using UnityEngine;
using UnityEngine.InputSystem;

namespace TalviNex.Core.Reform
{
    [RequireComponent(typeof(Animator))]
    public class CraftingEffectSequencePlayer : MonoBehaviour
    {
        [SerializeField] InputActionReference _accelerationInputActionReference;
        [SerializeField] private float _accelerateMultiplyValue = 1.5f;
        [SerializeField] private GameObject _interactableObject;

        const string COLOR_REFORM_ANIMATION_NAME = "Reform";
        const string BROOMSTICK_REFORM_ANIMATION_NAME = "ChangeType";
        const string COLLECTIBLES_CRAFTING_ANIMATION_NAME = "Crafting";
        const string REPAIR_BROONSTICK_ANIMATION_NAME = "Repair";

        InputActionBinder _inputActionBinder = new InputActionBinder();
        Animator _animator;
        Coroutine _accelerateCoroutine;
        float _time;
        float _accelerateTime = 0.3f;


        private void Awake() =>
            _animator = GetComponent<Animator>();

        public void SetContext()
        {
            // Calling OnSuccessSequence only creates the iterator; none of its body runs until the
            // receiving system iterates it.
            ReformSystem.SetColorReformingEffect(OnSuccessSequence(COLOR_REFORM_ANIMATION_NAME));
            ReformSystem.SetBroomStickReformingEffect(OnSuccessSequence(BROOMSTICK_REFORM_ANIMATION_NAME));
            CollectiblesCraftingSystemManager.SetCraftingEffect(OnSuccessSequence(COLLECTIBLES_CRAFTING_ANIMATION_NAME));
            ManagementManager.SetManagementSuccessEffect(OnSuccessSequence(REPAIR_BROONSTICK_ANIMATION_NAME));
        }

        private void OnDestroy()
        {
            // Passing null drops the registrations, so the systems no longer hold sequences tied
            // to this destroyed component.
            ReformSystem.SetColorReformingEffect(null);
            ReformSystem.SetBroomStickReformingEffect(null);
            CollectiblesCraftingSystemManager.SetCraftingEffect(null);
            ManagementManager.SetManagementSuccessEffect(null);
        }

        IEnumerator OnSuccessSequence(string animationName)
        {
            _interactableObject.SetActive(false);
            _inputActionBinder.Bind((_accelerationInputActionReference.name, AccelerateEffect));

            GameInputManager.BlockInputActionMap(_accelerationInputActionReference.action.id.ToString());

            if (!_animator)
                yield break;

            _animator.Play(animationName);
            // Waits for the named state and then for its "_End" state before input is restored and
            // the object is reactivated.
            yield return _animator.WaitForCompletion(animationName);
            yield return _animator.WaitForCompletion(animationName + "_End");
            GameInputManager.UnblockInputActionMap();
            _inputActionBinder.Unbind();

            _interactableObject.SetActive(true);
        }

        private void AccelerateEffect(InputAction.CallbackContext callbackContext)
        {
            // Only one acceleration coroutine runs at a time; later presses only reset _time
            // below.
            if (_accelerateCoroutine == null)
            {
                _accelerateTime = 0.3f;
                _accelerateCoroutine = StartCoroutine(AccelerateEffect());
            }

            // The 0.3 s window counts from the latest press: presses at 0 s and 0.2 s keep the
            // boosted speed until about 0.5 s.
            _time = 0f;
        }

        private IEnumerator AccelerateEffect()
        {
            _animator.SetFloat("Speed", _accelerateMultiplyValue);

            // When the accumulated frame time reaches _accelerateTime, Speed returns to 1 and the
            // field is cleared, so the next press starts a new coroutine.
            while (_time < _accelerateTime)
            {
                _time += UnityEngine.Time.deltaTime;
                yield return null;
            }

            _animator.SetFloat("Speed", 1f);
            _accelerateCoroutine = null;
        }
    }
}

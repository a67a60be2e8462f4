/*
 * Plays the visual and audio outcome of a fishing attempt. On success two coroutines run side by
 * side. PlayEffect animates by fish grade, calls back the success action and shows the caught
 * sprite. ShowResult waits 1.5 seconds, then plays the grade's sound, opens the result popup,
 * records the fish and adds it to the inventory. FastFail and LateFail are returned for callers to
 * wait on, and InitializeSuccessEffect stops both success coroutines and returns the effect
 * animators and sprites to idle.
 */
using System;
using System.Collections;
using TalviNex.AudioControl;
using TalviNex.Core.Animation;
using TalviNex.Core.ContentDatabase;
using Opsive.UltimateInventorySystem.Core.DataStructures;
using UnityEngine;
using NaughtyAttributes;
using UnityEngine.Events;
using Object = UnityEngine.Object;

namespace TalviNex
{
    public class FishingResultEffect : MonoBehaviour
    {
        [SerializeField] private Animator _loopEffect;

        [SerializeField] private Animator _ellieEffect;
        [SerializeField] private Animator _bobEffect;
        [SerializeField] private Animator _fishingEffect;

        [SerializeField] private Animator _fishShadowAnimator;
        [SerializeField] private Animator _fishShadowEffectAnimator;
        [SerializeField] private Animator _fishingBobAnimator;
        [SerializeField] private Animator _fishingRodAnimator;

        [SerializeField] private UnityEvent _onResultPopUpShow = new UnityEvent();

        /// <summary>
        /// Handles kept so InitializeSuccessEffect can stop a success sequence still in progress.
        /// </summary>
        private Coroutine _successEffectCoroutine;
        private Coroutine _showResultCoroutine;

        [SerializeField, Label("낚시 결과 팝업 프리팹")]
        private PopupBase _fishResultPopupBase;

        [Header("성공 연출 아이템 이미지")] [SerializeField]
        private SpriteRenderer _fishSpriteRenderer;

        [SerializeField] private SpriteRenderer _itemSpriteRenderer;
        [SerializeField] private LocationalAudioPlayer _locationalAudioPlayer;

        public void PlaySuccessEffect(Fish fish, UnityAction successAction)
        {
            CatchFishSuccess(fish, successAction);
        }

        private void CatchFishSuccess(Fish fish, UnityAction successAction)
        {
            // Both start in the same frame and wait independently, so the popup timing does not
            // depend on the grade animation.
            _successEffectCoroutine = StartCoroutine(PlayEffect(fish, successAction));
            _showResultCoroutine = StartCoroutine(ShowResult(fish));
        }

        private void ShowItemImage(Fish fish)
        {
            // Fish show their own art, the variant image when IsVariant; any other catch type
            // shows its inventory icon. Only one of the two renderers is left on.
            if (fish.Data.Type == FishType.Fish)
            {
                _fishSpriteRenderer.enabled = true;
                _itemSpriteRenderer.enabled = false;
                _fishSpriteRenderer.sprite = fish.IsVariant ? fish.Data.VariantItemImage : fish.Data.FishImage;
            }
            else
            {
                _fishSpriteRenderer.enabled = false;
                _itemSpriteRenderer.enabled = true;
                _itemSpriteRenderer.sprite = InventoryPredefinedRule.Default.GetItemIcon(fish.Item);
            }
        }

        private void StopSuccessEffect()
        {
            // Null until the first success, so stopping before any catch skips them.
            if (_showResultCoroutine != null)
            {
                StopCoroutine(_showResultCoroutine);
            }

            if (_successEffectCoroutine != null)
            {
                StopCoroutine(_successEffectCoroutine);
            }
        }

        private IEnumerator PlayEffect(Fish fish, UnityAction successAction)
        {
            switch (fish.Data.Grade)
            {
                // Grade None shows nothing and never calls successAction, though ShowResult still
                // opens the popup and adds the item.
                case FishGrade.None:
                    yield break;
                // Timing for grade One: the image appears about 0.5 s after success is reported,
                // and the loop effect starts 0.7 s later, about 1.2 s in.
                case FishGrade.One:
                    // One star plays no bob animation; two frames pass before success is reported.
                    yield return null;
                    yield return null;
                    successAction?.Invoke();
                    yield return new WaitForSeconds(0.5f);
                    ShowItemImage(fish);
                    yield return new WaitForSeconds(0.7f);
                    _loopEffect.Play("Level1");
                    break;
                case FishGrade.Two:
                    // Grades Two and Three report success only after the bob animation finishes,
                    // then show the image 0.6 s later.
                    _bobEffect.Play("Level2");
                    yield return null;
                    yield return _bobEffect.WaitForCompletion("Level2");
                    successAction?.Invoke();
                    yield return new WaitForSeconds(0.6f);
                    ShowItemImage(fish);
                    yield return new WaitForSeconds(0.3f);
                    _fishingEffect.Play("Level2");
                    break;
                case FishGrade.Three:
                    // Grade Three also plays the Ellie effect with the bob and, a further second
                    // after the image, both the loop and fishing effects.
                    _bobEffect.Play("Level3");
                    _ellieEffect.Play("Level3");
                    yield return null;
                    yield return _bobEffect.WaitForCompletion("Level3");
                    successAction?.Invoke();
                    yield return new WaitForSeconds(0.6f);
                    ShowItemImage(fish);
                    yield return new WaitForSeconds(1f);
                    _loopEffect.Play("Level3");
                    _fishingEffect.Play("Level3");
                    break;
                default:
                    // The switch comes before any yield, so an unknown grade throws on the
                    // coroutine's first step.
                    throw new ArgumentOutOfRangeException("grade", fish.Data.Grade, null);
            }
        }

        private IEnumerator ShowResult(Fish fish)
        {
            // 0.5 s plus 1 s: the popup appears 1.5 s after the success effect starts, whatever
            // the grade.
            yield return new WaitForSeconds(0.5f);
            yield return new WaitForSeconds(1f);
            PlayAudio(fish);
            _onResultPopUpShow.Invoke();
            PopupFactory.Show(_fishResultPopupBase, false, fish);
            // The catch is recorded, then added as one item named after fish.Item.
            FishingRecordDataHandler.RegisterFish(fish);
            InventoryUtility.AddItemWithFailsafe(null, new ItemInfo(fish.Item.name, 1), default(AddItemFailsafeDropItem),
                null, InventoryUtility.NotificationType.Default, true);
        }

        private void PlayAudio(Fish fish)
        {
            switch (fish.Data.Grade)
            {
                case FishGrade.None:
                    break;
                case FishGrade.One:
                    _locationalAudioPlayer.PlayAtPositionOfSelf("Fishing_Catch_Level1");
                    break;
                case FishGrade.Two:
                    _locationalAudioPlayer.PlayAtPositionOfSelf("Fishing_Catch_Level2");
                    break;
                case FishGrade.Three:
                    _locationalAudioPlayer.PlayAtPositionOfSelf("Fishing_Catch_Level3");
                    break;
                default:
                    throw new ArgumentOutOfRangeException("fishGrade", fish.Data.Grade, null);
            }
        }

        /// <summary>
        /// Callable with no sequence running: stored handles are stopped only when set, and the
        /// four effect animators go to Idle.
        /// </summary>
        public void InitializeSuccessEffect()
        {
            _fishSpriteRenderer.enabled = false;
            _itemSpriteRenderer.enabled = false;
            StopSuccessEffect();
            _bobEffect.Play("Idle");
            _ellieEffect.Play("Idle");
            _fishingEffect.Play("Idle");
            _loopEffect.Play("Idle");
        }

        public IEnumerator LateFail()
        {
            // Rod, bob, shadow and shadow effect all animate, but the wait follows only the
            // shadow's Disappear state.
            _fishingRodAnimator.Play("FishingRod_FailSnap");
            _fishingBobAnimator.Play("Sink");
            _fishShadowEffectAnimator.Play("Disappear");
            _fishShadowAnimator.Play("Disappear");
            yield return null;
            yield return _fishShadowAnimator.WaitForCompletion("Disappear");
        }

        /// <summary>
        /// The caller resumes when the shadow's RunAway ends; the rod and bob animations are not
        /// waited on.
        /// </summary>
        public IEnumerator FastFail()
        {
            _fishingRodAnimator.Play("FishingRod_Fail");
            _fishingBobAnimator.Play("Out");
            _fishShadowAnimator.Play("RunAway");
            yield return null;
            yield return _fishShadowAnimator.WaitForCompletion("RunAway");
        }
    }
}

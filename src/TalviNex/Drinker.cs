/*
 * Plays a potion-drinking animation and applies a potion's effects, reading both from attributes
 * stored on the item. PlayDrinkItemAnimation installs the item's "DrinkAnimatorController", shows
 * the animator and starts a coroutine. The coroutine places the potion sprite by area and pauses
 * with the Dialogue pause type until the "Drink" state finishes plus one second, then resumes and
 * hides the animator. Drink applies each effect of the item's "DrinkEffectSet" to the root object,
 * plays its "DrinkFX" prefab, logs the use and removes one unit from the item's collection.
 * Neither method calls the other, so callers invoke them separately.
 */
using System.Collections;
using Opsive.UltimateInventorySystem.Core;
using Opsive.UltimateInventorySystem.Core.AttributeSystem;
using Opsive.UltimateInventorySystem.Core.DataStructures;
using TalviNex.Core.Animation;
using TalviNex.Utility;
using UnityEngine;

namespace TalviNex
{
    public class Drinker : MonoBehaviour
    {
        [SerializeField] private Animator _drinkItemAnimator;
        [SerializeField] private SpriteRenderer _potionSpriteRender;
        [SerializeField] private Location _location;
        [SerializeField] private Transform _drinkingInWallPotionPosition;
        [SerializeField] private Animator _drinkEffectAnimator;

        /// <summary>
        /// 아이템에 들어있는 애니메이션 컨트롤러 에셋을 참조함
        /// </summary>
        public void PlayDrinkItemAnimation(ItemInfo itemInfo)
        {
            RuntimeAnimatorController rac = itemInfo.Item.GetAttribute<Attribute<RuntimeAnimatorController>>("DrinkAnimatorController", true, true
            ).GetValue();

            _drinkItemAnimator.gameObject.SetActive(true);
            // The controller comes from the item, so each potion can carry its own drinking
            // animation.
            _drinkItemAnimator.runtimeAnimatorController = rac;

            // Input stays paused until this coroutine reaches its end.
            StartCoroutine(PausePlayerInputWhileDrinkAnimationPlay());
        }

        /// <summary>
        /// 아이템에 들어있는 StatusEffectSet, DrinkFX 등을 참조함
        /// </summary>
        public void Drink(ItemInfo itemInfo)
        {
            void WriteLog(Item item)
            {
                string itemName = item.name;
                string itemCategory = item.Category.name;

                Debug.Log($"[아이템 소모] 물약 '{itemName}' 마심");
                LogManager.Write(new Log_UseItem(itemName, itemCategory));
            }

            // Effects and the visual run before the removal below, while itemInfo still refers to
            // the consumed item.
            TryDrinkEffectAffected(itemInfo);
            PlayDrinkVFX(itemInfo);

            // Logging is skipped when there is no item.
            if (itemInfo.Item is not null) WriteLog(itemInfo.Item);

            // The (1, itemInfo) tuple converts to an ItemInfo of amount 1, so one unit is removed;
            // with no collection the null-conditional skips the removal.
            itemInfo.ItemCollection?.RemoveItem((ItemInfo)(1, itemInfo));
        }

        private IEnumerator PausePlayerInputWhileDrinkAnimationPlay()
        {
            PauseResumeExecuteInfo pauseResumeExecuteInfo = new PauseResumeExecuteInfo(this);
            // In the Wall area the potion moves to the wall position with sorting order -1,
            // drawing behind sprites of order 0 or more in its layer; elsewhere it returns to the
            // local origin with order 1.
            if (_location.Area == Area.Wall)
            {
                transform.localPosition = _drinkingInWallPotionPosition.localPosition;
                _potionSpriteRender.sortingOrder = -1;
            }
            else
            {
                transform.localPosition = Vector3.zero;
                _potionSpriteRender.sortingOrder = 1;
            }

            // The same PauseResumeExecuteInfo instance goes to Pause and Resume, so the resume
            // pairs with this pause.
            PauseController.Pause(PauseType.Dialogue, pauseResumeExecuteInfo);

            yield return _drinkItemAnimator.WaitForCompletion("Drink");
            // Holds one more second after the clip before input resumes.
            yield return new WaitForSeconds(1f);

            PauseController.Resume(PauseType.Dialogue, pauseResumeExecuteInfo);
            _drinkItemAnimator.gameObject.SetActive(false);
        }

        private void PlayDrinkVFX(ItemInfo itemInfo)
        {
            GameObject drinkFxPrefab = itemInfo.Item.GetAttribute<Attribute<GameObject>>("DrinkFX", true, true).GetValue();

            // An item without a "DrinkFX" prefab plays no effect.
            if (drinkFxPrefab)
            {
                EffectManager.PlayEffect(drinkFxPrefab, transform.FindRootTransformWithException(), Vector3.zero);
            }
        }

        private void TryDrinkEffectAffected(ItemInfo itemInfo)
        {
            PotionEffectSet potionEffectSet = itemInfo.Item.GetAttribute<Attribute<PotionEffectSet>>("DrinkEffectSet", true, true).GetValue();

            if (potionEffectSet != null)
            {
                // Effects target the root of this hierarchy, not the object holding the Drinker.
                GameObject drinker = transform.FindRootTransformWithException().gameObject;

                foreach (PotionEffect potionEffect in potionEffectSet.PotionEffects)
                {
                    potionEffect.Apply(drinker, itemInfo.Item);
                }
            }
        }
    }
}

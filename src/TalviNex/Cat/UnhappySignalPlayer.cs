/*
 * Shows a cat's unhappiness icon by switching a sprite renderer in response to GiveUpCatManager's
 * state signal. The manager is looked up each time the component is enabled, and the handler is
 * unsubscribed when it is disabled. A signal marked as checked hides the icon. Otherwise, the
 * state decides whether the icon shows and which sprite it uses.
 */
using GameplayIngredients;
using NaughtyAttributes;
using UnityEngine;

namespace TalviNex.Cat
{
    /// <summary>
    ///     불만족 신호를 관리하는 오브젝트에 들어가는 클래스.
    /// </summary>
    public class UnhappySignalPlayer: MonoBehaviour
    {
        [SerializeField]
        private SpriteRenderer _signalSpriteRenderer;

        [Label("첫번째 경고 신호 Sprite")]
        [SerializeField]
        private Sprite _firstUnhappySignalSprite;
        [Label("두번째 경고 신호 Sprite")]
        [SerializeField]
        private Sprite _secondUnhappySignalSprite;
        [Label("파양 신호 Sprite")]
        [SerializeField]
        private Sprite _suggestGiveUpSprite;

        private GiveUpCatManager _giveUpCatManager;

        private void OnEnable()
        {
            _giveUpCatManager = Manager.Get<GiveUpCatManager>();
            // If no manager is found, nothing is subscribed and the icon is left as it was.
            if(_giveUpCatManager != null )_giveUpCatManager.OnShowCatStateSignal += ShowSignal;
        }

        private void OnDisable()
        {
            // Unsubscribes from the instance stored at enable, which is the one that received the
            // handler.
            if(_giveUpCatManager != null)_giveUpCatManager.OnShowCatStateSignal -= ShowSignal;
        }

        private void ShowSignal(GiveUpCatManager.AdoptedCatState state, bool isChecked)
        {
            // A checked signal hides the icon whatever the state, and leaves the sprite unchanged.
            if (isChecked == true)
            {
                _signalSpriteRenderer.enabled = false;
                return;
            }
            
            // Any state other than Happy shows the icon, including states without a sprite of their
            // own.
            _signalSpriteRenderer.enabled = state switch
            {
                GiveUpCatManager.AdoptedCatState.Happy => false,
                _ => true
            };
            // States without a sprite of their own keep the renderer's previous sprite.
            _signalSpriteRenderer.sprite = state switch 
            {
                GiveUpCatManager.AdoptedCatState.FirstUnhappySignal => _firstUnhappySignalSprite,
                GiveUpCatManager.AdoptedCatState.SecondUnhappySignal => _secondUnhappySignalSprite,
                GiveUpCatManager.AdoptedCatState.SuggestGiveUp => _suggestGiveUpSprite,
                    _ => _signalSpriteRenderer.sprite,
            };
        }
    }
}

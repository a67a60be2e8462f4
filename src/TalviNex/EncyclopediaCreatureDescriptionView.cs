using DG.Tweening;
using UnityEngine;
using UnityEngine.Localization.Components;
using UnityEngine.UI;

namespace TalviNex
{
    /// <summary>
    /// One description of a creature's encyclopedia page (its text from the "Encyclopedia" table under
    /// "{creature ID}_{suffix}", with an icon), hidden under a lock until the drawing that reveals it is made.
    /// </summary>
    public class EncyclopediaCreatureDescriptionView : MonoBehaviour
    {
        private const string TABLE_NAME = "Encyclopedia";

        [SerializeField] private LocalizeStringEvent _descriptionText;
        [SerializeField] private Image _iconImage;
        [SerializeField] private CanvasGroup _contentCanvasGroup;
        [SerializeField] private GameObject _lockedView;
        [SerializeField] private GameObject _updateIndicator;

        public void SetUp(string creatureID, string suffix, Sprite icon, bool isUpdated)
        {
            if (_descriptionText)
            {
                _descriptionText.SetTable(TABLE_NAME);
                _descriptionText.SetEntry(creatureID + "_" + suffix);
            }

            if (_iconImage)
            {
                _iconImage.sprite = icon;
                _iconImage.enabled = icon;
            }

            if (_updateIndicator)
                _updateIndicator.SetActive(isUpdated);
        }

        public void Unlock()
        {
            SetRevealed(1f);
        }

        public void Lock()
        {
            SetRevealed(0f);
        }

        /// <summary>
        /// Fades the description in from its current state; call Lock first for a full reveal.
        /// </summary>
        public Tween UnlockAnimation(float duration, float delay)
        {
            if (_lockedView)
                _lockedView.SetActive(false);

            return DOTween.To(
                    () => _contentCanvasGroup ? _contentCanvasGroup.alpha : 1f,
                    SetRevealed,
                    1f, duration)
                .SetDelay(delay);
        }

        private void SetRevealed(float amount)
        {
            if (_contentCanvasGroup)
                _contentCanvasGroup.alpha = amount;
            if (_lockedView)
                _lockedView.SetActive(amount <= 0f);
        }
    }
}

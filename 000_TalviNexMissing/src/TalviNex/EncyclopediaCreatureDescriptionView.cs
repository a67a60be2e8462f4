using DG.Tweening;
using UnityEngine;
using UnityEngine.Localization.Components;
using UnityEngine.UI;

namespace TalviNex
{
    /// <summary>
    /// One description block of a creature page: its icon and the text "ID_Suffix" of the "Encyclopedia" table,
    /// hidden behind a cover while locked and revealed by fading the cover out.
    /// </summary>
    public class EncyclopediaCreatureDescriptionView : MonoBehaviour
    {
        [SerializeField] private LocalizeStringEvent _descriptionText;
        [SerializeField] private Image _iconImage;
        [SerializeField] private CanvasGroup _cover;
        [SerializeField] private GameObject _updateIndicator;

        public void SetUp(string id, string suffix, Sprite icon, bool isUpdated)
        {
            _descriptionText.SetTable("Encyclopedia");
            _descriptionText.SetEntry(id + "_" + suffix);
            _iconImage.sprite = icon;
            _updateIndicator.SetActive(isUpdated);
        }

        public void Unlock() => _cover.alpha = 0f;

        public void Lock() => _cover.alpha = 1f;

        public Tween UnlockAnimation(float duration, float delay) => _cover.DOFade(0f, duration).SetDelay(delay);
    }
}

using UnityEngine;

namespace TalviNex
{
    /// <summary>
    /// A category tab of the encyclopedia (creatures, potions, ...): its highlight while selected and its
    /// new / updated page badges.
    /// </summary>
    public class EncyclopediaCategoryView : MonoBehaviour
    {
        [field: SerializeField] public Encyclopedia.DataType CategoryType { get; private set; }
        [SerializeField] private GameObject _selectedHighlight;
        [SerializeField] private GameObject _newIndicator;
        [SerializeField] private GameObject _updateIndicator;

        public void SetUp()
        {
            Deselect();
            SetNewIndicatorVisibility(false);
            SetUpdateIndicatorVisibility(false);
        }

        public void Select() => _selectedHighlight.SetActive(true);

        public void Deselect() => _selectedHighlight.SetActive(false);

        public void SetNewIndicatorVisibility(bool visible) => _newIndicator.SetActive(visible);

        public void SetUpdateIndicatorVisibility(bool visible) => _updateIndicator.SetActive(visible);
    }
}

/*
 * Shows the details of one keyword in a panel: its icon, name, description, related quest title,
 * and a row of related-actor icons marked as met or not met. SetData fills every field from the
 * KeywordData plus the KeywordMetadata that KeywordManager returns for the same Id. It hides the
 * content object when given null. Awake hides the content so the panel stays empty until data
 * arrives.
 */
using System.Linq;
using NaughtyAttributes;
using PixelCrushers.QuestMachine;
using TalviNex.UI.Core.UVMP.Components;
using TalviNex.UI.Quest.ViewModels;
using GameplayIngredients;
using TMPro;
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.Localization.Components;
using UnityEngine.UI;

namespace TalviNex
{
    public class KeywordInformationView : PageUIView
    {
        [SerializeField, Foldout("연결")] private Selectable _focusSelectable;
        [SerializeField, Foldout("연결")] private GameObject _contentObject;
        [SerializeField, Foldout("연결")] private Image _icon;
        [SerializeField, Foldout("연결")] private LocalizeStringEvent _name;
        [SerializeField, Foldout("연결")] private LocalizeStringEvent _description;
        [SerializeField, Foldout("연결")] private TextMeshProUGUI _relatedQuestName;
        [SerializeField, Foldout("연결")] private Image[] _relatedActorIcons;
        [SerializeField, Foldout("연결")] private Sprite _hiddenRelatedActorIcon;
        [SerializeField, Foldout("연결")] private LocalizedString _noRelatedQuestText;
        [SerializeField] private QuestKeyGuideGroupUIViewModel _questKeyGuideGroupUIViewModel;
        [SerializeField] private Color _uncheckedIconColor = Color.white;
        [SerializeField] private Color _checkedIconColor = Color.white;

        protected override void Awake()
        {
            base.Awake();
            _contentObject.SetActive(false);
        }

        /// <summary>
        /// A null argument only hides the content object and leaves the previous values in place.
        /// Otherwise every field is written before the content is shown.
        /// </summary>
        public void SetData(KeywordData data)
        {
            if (data != null)
            {
                _icon.sprite = data.Icon;
                _icon.SetNativeSize();

                if (!data.Name.IsEmpty)
                {
                    _name.StringReference = data.Name;
                }
                else
                {
                    // When no localized name is set, the asset's object name is pushed straight to
                    // the label through OnUpdateString, so the label shows raw, unlocalized text.
                    _name.OnUpdateString.Invoke(data.name);
                }

                if (!data.Description.IsEmpty)
                {
                    _description.StringReference = data.Description;
                }
                else
                {
                    // The description fallback works the same way: it shows the asset name
                    // followed by " Description".
                    _description.OnUpdateString.Invoke(data.name + " Description");
                }

                // Uses the quest's title when a quest is linked, otherwise the localized "no
                // related quest" text.
                _relatedQuestName.text = data.RelatedQuest != null ? data.RelatedQuest.title.value : _noRelatedQuestText.GetLocalizedString();

                // The metadata's ContactActors set decides which related actors count as met
                // (complete).
                KeywordMetadata keywordMetadata = Manager.Get<KeywordManager>().GetKeywordMetadata(data.Id);
                // Icon slots past the number of related actors are hidden, and actors past the
                // number of slots are never shown. For example, with 4 slots and 2 actors, slots 2
                // and 3 are switched off.
                for (int i = 0; i < _relatedActorIcons.Length; i++)
                {
                    if (i >= data.RelatedActors.Count)
                    {
                        _relatedActorIcons[i].gameObject.SetActive(false);
                        continue;
                    }

                    _relatedActorIcons[i].gameObject.SetActive(true);
                    var isComplete = keywordMetadata.ContactActors.Contains(data.RelatedActors[i].ActorId);
                    var actor = data.RelatedActors[i];
                    // A hidden actor shows the placeholder sprite until it has been contacted;
                    // after that its real icon appears.
                    _relatedActorIcons[i].sprite = actor.Hidden && !isComplete
                        ? _hiddenRelatedActorIcon
                        : actor.Icon;
                    _relatedActorIcons[i].SetNativeSize();
                    // The icon's first child works as the met marker, so each icon object needs at
                    // least one child.
                    _relatedActorIcons[i].transform.GetChild(0).gameObject.SetActive(isComplete);
                    _relatedActorIcons[i].color = isComplete ? _checkedIconColor : _uncheckedIconColor;
                }

                _contentObject.SetActive(true);
            }
            else
            {
                _contentObject.SetActive(false);
            }
        }
    }
}

/*
 * Fills the details panel for the post selected on the notice board. A null post hides the whole
 * panel. Otherwise the author's name is looked up by author key in a serialized dictionary, the
 * portrait is taken from the NPC category of a sprite library, and the body is bound as a
 * localized string. Quest posts take their title as plain text from the quest asset and show
 * reward icons only when the content database has an entry for that quest. Normal posts use a
 * localized title and hide the rewards panel.
 */
using System;
using PixelCrushers.QuestMachine;
using TMPro;
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.Localization.Components;
using UnityEngine.UI;
using UnityEngine.U2D.Animation;
using Debug = UnityEngine.Debug;
using TalviNex.Core.ContentDatabase;

namespace TalviNex
{
    /// <summary>
    /// Serializable map from string keys to localized strings, used here to turn a post's author
    /// key into the author's display name.
    /// </summary>
    [Serializable]
    public class StringToLocalizedStringDictionary
        : SerializableDictionary<string, LocalizedString> { }
    
    public class PostInfoView : MonoBehaviour
    {
        [SerializeField] private GameObject _informationsParent;
        [SerializeField] private LocalizeStringEvent _title;
        [SerializeField] private Image _authorIcon;
        [SerializeField] private LocalizeStringEvent _authorName;
        [SerializeField] private LocalizeStringEvent _content;
        [SerializeField] private GameObject _rewardPanel;
        [SerializeField] private RewardIconSetter _rewardIconSetter;
        [SerializeField] private TextMeshProUGUI _titleText;
        [SerializeField] private TextMeshProUGUI _authorText;
        [SerializeField] private TextMeshProUGUI _contentText;
        [SerializeField] private SpriteLibraryAsset _spriteLibrary;
        [SerializeField] private StringToLocalizedStringDictionary _npcNameDictionary;

        public void UpdateInfo(Post post)
        {
            if (post == null)
            {
                Reset();
                return;
            }

            _informationsParent.SetActive(true);
            _authorName.StringReference = _npcNameDictionary[post.Author];
            _authorIcon.sprite = _spriteLibrary.GetSprite("NPC", post.Author);
            // Alpha is forced to 1 so the portrait is visible; the other colour channels are kept
            // as they were.
            _authorIcon.color = new Color(_authorIcon.color.r,
                _authorIcon.color.g, _authorIcon.color.b, 1);

            _content.StringReference = post.Content;

            if (post.Type == Post.PostType.Quest)
            {
                _titleText.text = post.Quest.title.value;

                // The reward panel is shown only when the quest has a row in QuestInfoTable.
                QuestInfoTable.QuestInfoModel questInfo = ContentDatabaseHandler.GetTable<QuestInfoTable>().GetQuestInfoModel(post.Quest);
                if (questInfo != null)
                {
                    _rewardPanel.SetActive(true);
                    _rewardIconSetter.Setup(questInfo.RewardIcons);
                }
            }
            else if (post.Type == Post.PostType.Normal)
            {
                _title.StringReference = post.Title;
                _rewardPanel.SetActive(false);
            }
        }

        public void Reset()
        {
            _informationsParent.SetActive(false);
        }
    }
}

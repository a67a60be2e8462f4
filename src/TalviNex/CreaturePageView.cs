/*
 * Fills a two-page encyclopedia spread for a creature entry. The left page gets the title, theme
 * art, illustrations, activity times, habitat icons, tool and raw item. The right page gets
 * descriptions, size, weight, preferred item and tasks. SetUp fills both pages and then calls the
 * base SetUp, which plays the shared SequentialActionPlayer, so any illustration unlock animations
 * queued here run in that same play. The per-index flags in data.IsDataUpdated tie each
 * illustration to the description view at the same index, and they are read here before the base
 * setup clears them.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Localization.Components;
using TalviNex.LevelTheme;
using TalviNex.UI.Core.UVMP.Components.UltimateInventorySystem;
using NaughtyAttributes;
using System.Linq;
using DG.Tweening;

namespace TalviNex
{
    public class CreaturePageView : EncyclopediaPageView
    {
        [Header("References"), HorizontalLine(order = 1)]
        [SerializeField, Header("Left Page", order = 2)] private LocalizeStringEvent _titleText;
        [SerializeField] private Image _titleTextPanelImage;
        [SerializeField] private Image _themeIconImage;
        /// <summary>
        /// Index i of this array is paired with index i of _descriptionViews and of
        /// info.PhotoImages; slots past the photo count are hidden.
        /// </summary>
        [SerializeField] private EncyclopediaCreatureIllustrationView[] _illustrationViews;
        [SerializeField] private Image _dayTimeDeactiveImage;
        [SerializeField] private Image _nightTimeDeactiveImage;
        [SerializeField] private Sprite _allGameLevelIcon;
        [SerializeField] private Image[] _ecologyIcons;
        [SerializeField] private Image _toolIcon;
        [SerializeField] private ItemSlotUIView _rawItemSlot;
        [SerializeField] private TMPro.TMP_Text _rawItemName;

        /// <summary>
        /// Length passed to each illustration and description unlock tween; the inspector range
        /// keeps it above zero.
        /// </summary>
        [SerializeField, Range(0.01f, 5f)] private float _illustrationUnlockDuration = 2f;

        /// <summary>
        /// Read by index in SetUpRightPage, so it needs at least as many entries as
        /// _descriptionViews; each Suffix is appended to the creature ID to form a localization
        /// key.
        /// </summary>
        [SerializeField, NonReorderable, Header("Right Page")] private DescriptionData[] _descriptionViewDataList = new[]
        {
            new DescriptionData { Suffix = "Description_General" },
            new DescriptionData { Suffix = "Description_Gather" },
            new DescriptionData { Suffix = "Description_Potion" }
        };
        [SerializeField] private EncyclopediaCreatureDescriptionView[] _descriptionViews;
        [SerializeField] private string _sizeTextSuffix = "Height";
        [SerializeField] private string _weightTextSuffix = "Weight";
        [SerializeField] private LocalizeStringEvent _sizeText;
        [SerializeField] private LocalizeStringEvent _weightText;
        [SerializeField] private GameObject _preferredItemView;
        [SerializeField] private ItemSlotUIView _preferredItemSlotView;
        [SerializeField] private EncyclopediaTaskUI _taskUI;

        /// <summary>
        /// Non-creature pages skip both page fills but still get the base setup. The base call has
        /// to come last: it clears data.IsDataUpdated, which both page fills read, and it starts
        /// the action player that plays what SetUpLeftPage queued.
        /// </summary>
        public override void SetUp(int index, IEncyclopediaPage pageData, IUIData uiData = null)
        {
            if (pageData is CreatureInfo info)
            {
                var data = Encyclopedia.GetData(info.DataIdentifier);
                var levelThemeAsset = GetCurrentLevelThemeAsset(info);
                SetUpLeftPage(info, data, levelThemeAsset);
                SetUpRightPage(info, data, uiData);
            }

            base.SetUp(index, pageData, uiData);
        }

        private void SetUpLeftPage(CreatureInfo info, EncyclopediaData data, ILevelThemeModelSchema levelThemeModelSchema)
        {
            _titleText.SetTable("Encyclopedia");
            // The key is ID, underscore, suffix; for ID "C01" and suffix "Name" the entry is
            // "C01_Name".
            _titleText.SetEntry(info.ID + "_" + info.NameTextSuffix);
            _titleTextPanelImage.sprite = levelThemeModelSchema.ContentPage_NamePanelSprite;
            _themeIconImage.sprite = levelThemeModelSchema.IconSprite;

            for (var i = 0; i < _illustrationViews.Length; i++)
            {
                if (i < info.PhotoImages.Length)
                {
                    _illustrationViews[i].gameObject.SetActive(true);
                    _illustrationViews[i].SetUp(info.PhotoImages[i], BitUtility.IsTrue(data.IsDataUpdated, i));

                    // Built before the branch so every path can lock or unlock the pair; it is
                    // locked first so a queued animation starts from the locked look.
                    var animation = new UnlockDrawingDataAnimation(_illustrationViews[i], _descriptionViews[i], _illustrationUnlockDuration);
                    animation.Lock();

                    // An index flagged in IsDataUpdated plays its unlock through the action
                    // player; other indices snap to their final state at once.
                    if (BitUtility.IsTrue(data.IsDataUpdated, i))
                    {
                        _actionPlayer.Add(animation);
                    }
                    else
                    {
                        // UnlockCount counts open illustrations from the front: with UnlockCount
                        // 2, indices 0 and 1 unlock and index 2 stays locked.
                        if (info.UnlockCount < i + 1)
                        {
                            animation.Lock();
                        }
                        else
                        {
                            animation.Unlock();
                        }
                    }
                }
                else
                {
                    _illustrationViews[i].gameObject.SetActive(false);
                }
            }

            // Each deactive image marks a time the creature is not active; a creature with only
            // Day set gets the night image enabled and the day image off.
            _dayTimeDeactiveImage.enabled = !info.ActivityTime.HasFlag(CreatureInfo.Time.Day);
            _nightTimeDeactiveImage.enabled = !info.ActivityTime.HasFlag(CreatureInfo.Time.Night);

            // The all-levels case uses only the first slot and keeps that image's current size,
            // unlike the per-level branch, which resizes each icon.
            if (info.UseAllGameLevel)
            {
                for (var i = 0; i < _ecologyIcons.Length; i++)
                {
                    if (i == 0)
                    {
                        _ecologyIcons[0].gameObject.SetActive(true);
                        _ecologyIcons[0].sprite = _allGameLevelIcon;
                    }
                    else
                    {
                        _ecologyIcons[i].gameObject.SetActive(false);
                    }
                }
            }
            else
            {
                // Duplicate icons collapse, so three levels sharing two icons fill two slots;
                // icons beyond the slot count are not shown.
                var icons = info.GameLevels.Select(x => x.Icon).Distinct().ToArray();

                for (var i = 0; i < _ecologyIcons.Length; i++)
                {
                    if (i < icons.Count())
                    {
                        _ecologyIcons[i].gameObject.SetActive(true);
                        _ecologyIcons[i].sprite = icons[i];
                        _ecologyIcons[i].SetNativeSize();
                    }
                    else
                    {
                        _ecologyIcons[i].gameObject.SetActive(false);
                    }
                }
            }

            _toolIcon.sprite = info.ToolIcon;
            _toolIcon.SetNativeSize();

            // Only the first item is shown, so info.Items must hold at least one entry.
            _rawItemSlot.SetItem(info.Items[0], null);
            _rawItemName.text = TalviNex.Core.ContentDatabase.InventoryPredefinedRule.Default.GetItemName(info.Items[0]);
        }

        private void SetUpRightPage(CreatureInfo info, EncyclopediaData data, IUIData uiData)
        {
            // Each description view gets its suffix and icon from the same index, plus the same
            // per-index update flag that the matching illustration received.
            for (var i = 0; i < _descriptionViews.Length; i++)
            {
                _descriptionViews[i].SetUp(info.ID, _descriptionViewDataList[i].Suffix, _descriptionViewDataList[i].Icon, BitUtility.IsTrue(data.IsDataUpdated, i));
            }

            _sizeText.SetTable("Encyclopedia");
            // Size and weight keys follow the title pattern, giving "C01_Height" and "C01_Weight"
            // with the default suffixes.
            _sizeText.SetEntry(info.ID + "_" + _sizeTextSuffix);

            _weightText.SetTable("Encyclopedia");
            _weightText.SetEntry(info.ID + "_" + _weightTextSuffix);

            // A missing preferred item hides the whole block instead of showing an empty slot.
            if (info.PreferredItem != null)
            {
                _preferredItemView.SetActive(true);
                _preferredItemSlotView.SetItem(info.PreferredItem, null);
            }
            else
            {
                _preferredItemView.SetActive(false);
            }

            _taskUI.SetUp(info, uiData);
        }

        /// <summary>
        /// One row of the right-page setup: the localization key suffix and its icon.
        /// </summary>
        [Serializable]
        private struct DescriptionData
        {
            public string Suffix;
            public Sprite Icon;
        }

        /// <summary>
        /// Queued action that reveals one illustration together with its matching description;
        /// Unlock and Lock set the end states directly without tweening.
        /// </summary>
        private readonly struct UnlockDrawingDataAnimation : ISequentialAction
        {
            private readonly EncyclopediaCreatureIllustrationView _illustrationView;
            private readonly EncyclopediaCreatureDescriptionView _descriptionView;
            private readonly float _animationDuration;

            public UnlockDrawingDataAnimation(EncyclopediaCreatureIllustrationView illustrationView, EncyclopediaCreatureDescriptionView descriptionView, float animationDuration)
            {
                _illustrationView = illustrationView;
                _descriptionView = descriptionView;
                _animationDuration = animationDuration;
            }

            /// <summary>
            /// The index comes from the action player and delays the start by half a second per
            /// step, so the action at index 2 waits 1 second; both tweens are joined and run
            /// together.
            /// </summary>
            public IEnumerator OnExecute(int index)
            {
                _illustrationView.Lock();
                _descriptionView.Lock();

                // The struct itself is the tween target, which is what OnSkip passes to
                // DOTween.Kill.
                var sequence = DOTween.Sequence(this);
                sequence.Append(_illustrationView.UnlockAnimation(_animationDuration, index * 0.5f));
                sequence.Join(_descriptionView.UnlockAnimation(_animationDuration, index * 0.5f));

                yield return sequence.WaitForCompletion();
            }

            /// <summary>
            /// Killing first stops the running tweens so they cannot keep changing the views after
            /// they jump to unlocked.
            /// </summary>
            public void OnSkip()
            {
                DOTween.Kill(this);

                _illustrationView.Unlock();
                _descriptionView.Unlock();
            }

            public void Unlock()
            {
                OnSkip();
            }

            public void Lock()
            {
                _illustrationView.Lock();
                _descriptionView.Lock();
            }
        }
    }
}

/*
 * Popup that lists the chapters of a ChapterSet so the player can pick one to load. Awake gathers
 * the pre-placed ChapterElementView children once. Initialized shows one view per chapter, hides
 * the extra views and gives each shown view its callbacks: selecting updates the information
 * panel, submitting a chapter that has a save file closes the popup and then loads it, and
 * cancelling closes the popup. The number of views comes from the prefab, so chapters beyond that
 * count get no entry.
 */
using UnityEngine.Events;

namespace TalviNex
{
    using System.Linq;
    using UnityEngine;
    using UnityEngine.EventSystems;
    using UnityEngine.Localization.Components;
    using UnityEngine.UI;
    using TalviNex;
    using UnityEngine.Serialization;

    /// <summary>
    /// 게임을 시작하여 로드할 때 선택할 챕터를 나타냅니다.
    /// </summary>
    public class ChapterSelectPopup : AnimatedPopup
    {
        [SerializeField] private UnityEngine.Transform _chapterViewParent = null;
        [SerializeField] private ChapterInformationView _selectedChapterInformationView = null;
        
        [SerializeField] private UnityEvent<Chapter> _onSelect = new UnityEvent<Chapter>();
        [SerializeField] private UnityEvent<Chapter> _onSubmit = new UnityEvent<Chapter>();

        private static ChapterSelectPopup _defaultPopupPrefab = null;
        /// <summary>
        /// GetComponentsInChildren is called without includeInactive, so only views that are active
        /// at Awake are collected.
        /// </summary>
        private ChapterElementView[] _chapterViews = null;

        [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
        private static void LoadDefaultPrefab()
        {
            _defaultPopupPrefab = LoadDefaultPrefab<ChapterSelectPopup>();
        }

        private void Awake()
        {
            _chapterViews = _chapterViewParent.GetComponentsInChildren<ChapterElementView>();
        }
        
        public override void Initialized(NavigationalUIStack navigationalUIStack, params object[] args)
        {
            // The caller's callback from Show; it may be null, so it is invoked conditionally.
            var onSelectedEvent = args[1] as UnityAction<Chapter>;
            if (args.ElementAtOrDefault(0) is ChapterSet chapterSet)
            {
                for (var i = 0; i < _chapterViews.Length; i++)
                {
                    // With 5 views and 3 chapters, views 0 to 2 are shown and set up, and views 3
                    // and 4 are hidden.
                    bool actived = i < chapterSet.Chapters.Count;
                    _chapterViews[i].gameObject.SetActive(actived);

                    if (actived)
                    {
                        _chapterViews[i].SetUp(chapterSet.Chapters[i], chapter => 
                        {
                            _selectedChapterInformationView.SetUp(chapter);
                            _onSelect.Invoke(chapter);
                        },
                        chapter =>
                        {
                            // Chapters without a save file neither close the popup nor load, but
                            // the submit event still fires for them.
                            if (chapter != null && chapter.ChapterSaveFile != null)
                            {
                                // Loading and the caller's callback are handed to
                                // CloseWithCallback instead of running right away.
                                CloseWithCallback(() =>
                                {
                                    ChapterLoader.Load(chapter);
                                    onSelectedEvent?.Invoke(chapter);
                                });
                            }

                            _onSubmit.Invoke(chapter);
                        },
                        () => { CloseWithCallback(null); });
                    }
                }
            }
            else
            {
                Debug.Log($"[Popup] args[0]='{args[0]}'이 {nameof(ChapterSet)} 타입이 아닙니다!");
            }

            base.Initialized(navigationalUIStack, args);
        }

        public static void Show(bool hideOtherUIs, ChapterSet chapterSet, UnityAction<Chapter> onSelected = null, ChapterSelectPopup popupPrefab = null)
        {
            PopupFactory.Show(popupPrefab ?? _defaultPopupPrefab, hideOtherUIs, chapterSet, onSelected);
        }
    }
}

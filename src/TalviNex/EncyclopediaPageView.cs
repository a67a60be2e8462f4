/*
 * Base view for one encyclopedia spread. It numbers the two pages, shows or dissolves the lock
 * covers, sets the new and updated indicators, and plays a SequentialActionPlayer found among its
 * parents. Subclasses fill their own content and queue actions on _actionPlayer before calling
 * SetUp here, which then plays everything queued. An unlocked entry that has not reached
 * UnlockCompletely queues a cover dissolve, and both its played and skipped paths mark the entry
 * UnlockCompletely.
 */
using Coffee.UIEffects;
using DG.Tweening;
using TalviNex.LevelTheme;
using System;
using System.Collections;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Serialization;

namespace TalviNex
{
    public class EncyclopediaPageView : ListViewElement<IEncyclopediaPage>
    {
        /// <summary>
        /// Formatted with a 1-based page number; the TextMeshPro mspace tag gives the digits a
        /// fixed width.
        /// </summary>
        [SerializeField] private string _pageNumberFormat = "<mspace=0.6em>-{0}-</mspace>";
        [SerializeField] private Animator _animator;
        [SerializeField] private UIDissolve _leftCover;
        [SerializeField] private UIDissolve _rightCover;
        [SerializeField] private TextMeshProUGUI _leftPageNumberText;
        [SerializeField] private TextMeshProUGUI _rightPageNumberText;
        [SerializeField, Range(0f, 5f)] private float _leftCoverUnlockAnimationTime = 2f;
        [SerializeField, Range(0f, 5f)] private float _rightCoverUnlockAnimationTime = 2f;
        [SerializeField, Range(0f, 5f)] private float _rightCoverAnimationDelay = 1f;
        [SerializeField] private GameObject _newIndicator;
        [SerializeField] private GameObject _updateIndicator;

        /// <summary>
        /// Raised with the entry's DataIdentifier after the cover state is set, for locked entries
        /// too.
        /// </summary>
        [FormerlySerializedAs("_onPageSetUp")] [SerializeField]
        protected UnityEvent<string> _onSetUpCompleted = new UnityEvent<string>();

        /// <summary>
        /// Shared with subclasses; it is found in Awake and must exist before any SetUp call uses
        /// it.
        /// </summary>
        protected SequentialActionPlayer _actionPlayer;

        [SerializeField, Range(0f, 5f)] private float _leftCoverAnimationDelay;
        
        private int _pageIndex;
        private IEncyclopediaPage _pageData;
        private IUIData _uiData;
        
        public Animator Animator => _animator;
        
        private void Awake()
        {
            _actionPlayer = GetComponentInParent<SequentialActionPlayer>();
        }

        /// <summary>
        /// Arguments are kept so ReSetUp can run the same setup again. Spread index 3 gives left
        /// page 7 and right page 8.
        /// </summary>
        public override void SetUp(int index, IEncyclopediaPage data, IUIData uiData = null)
        {
            _pageIndex = index;
            _pageData = data;
            _uiData = uiData;

            _leftPageNumberText.text = string.Format(_pageNumberFormat, index * 2 + 1);
            _rightPageNumberText.text = string.Format(_pageNumberFormat, index * 2 + 2);

            // Forced-visible mode shows the page fully open and returns before the unlock,
            // indicator and play steps, so the entry's unlock level and flags stay unchanged.
            if (uiData is EncyclopediaUIData { ForceVisibleAllPages: true })
            {
                _leftCover.gameObject.SetActive(false);
                _rightCover.gameObject.SetActive(false);
                
                _newIndicator.SetActive(false);
                _updateIndicator.SetActive(false);
                
                return;
            }
            
            // The unlock step must run before Play so the cover action is already queued when
            // playback starts.
            SetUpUnlock(data);
            SetUpNewIndicator(data);
            
            _actionPlayer.Play();
        }

        public void ReSetUp()
        {
            SetUp(_pageIndex, _pageData, _uiData);
        }
        
        private void SetUpUnlock(IEncyclopediaPage data)
        {
            if (data is EncyclopediaInfo info)
            {
                var encyclopediaData = Encyclopedia.GetData(info.DataIdentifier);
                var isUnlocked = Encyclopedia.IsUnlocked(encyclopediaData.UnlockLevel);
                // The entry is unlocked but still shows its covers until UnlockLevel reaches
                // UnlockCompletely; the cover animation is what moves it there.
                var isUnlockCompleted = (int) encyclopediaData.UnlockLevel >= (int) Encyclopedia.UnlockLevel.UnlockCompletely;

                _leftCover.gameObject.SetActive(!(isUnlocked && isUnlockCompleted));
                _rightCover.gameObject.SetActive(!(isUnlocked && isUnlockCompleted));

                // Stops any running cover tweens and puts both covers back at the start of the
                // dissolve before a new one may be queued.
                ResetPageCoverAnimation();

                if (isUnlocked && !isUnlockCompleted)
                {
                    // The coroutine object is created here and can run only once; skipping the
                    // action routes to SkipUnlockAnimation instead.
                    _actionPlayer.Add(new UnlockAnimation(OnExecute(encyclopediaData), () =>
                    {
                        SkipUnlockAnimation(encyclopediaData);
                    }), 0, true);
                }

                _onSetUpCompleted?.Invoke(info.DataIdentifier);
            }
        }

        private IEnumerator OnExecute(EncyclopediaData data)
        {
            // SetUpdate(true) lets the dissolve run regardless of Time.timeScale. With the default
            // delays and times the left cover ends at 2 s and the right at 3 s, so the sequence
            // lasts 3 s.
            var sequence = DOTween.Sequence(this).SetUpdate(true);

            sequence.Append(DOTween.To(() => _leftCover.effectFactor, x => _leftCover.effectFactor = x, 1f, _leftCoverUnlockAnimationTime).SetDelay(_leftCoverAnimationDelay));
            sequence.Join(DOTween.To(() => _rightCover.effectFactor, x => _rightCover.effectFactor = x, 1f, _rightCoverUnlockAnimationTime).SetDelay(_rightCoverAnimationDelay));

            yield return sequence.WaitForCompletion();

            // The entry is marked UnlockCompletely only after both covers finish, so a page closed part
            // way plays the unlock again next time.
            data.UnlockLevel = Encyclopedia.UnlockLevel.UnlockCompletely;
        }

        /// <summary>
        /// Skipping gives the same end state as a full play: covers gone and the entry UnlockCompletely.
        /// </summary>
        private void SkipUnlockAnimation(EncyclopediaData data)
        {
            _leftCover.gameObject.SetActive(false);
            _rightCover.gameObject.SetActive(false);

            // Resetting after hiding kills a dissolve still in progress and sets both factors back
            // to 0 for the next reveal.
            ResetPageCoverAnimation();
            
            data.UnlockLevel = Encyclopedia.UnlockLevel.UnlockCompletely;
        }

        private void ResetPageCoverAnimation()
        {
            DOTween.Kill(this);

            _leftCover.effectFactor = 0;
            _rightCover.effectFactor = 0;
        }

        private void SetUpNewIndicator(IEncyclopediaPage data)
        {
            if (data is EncyclopediaInfo info)
            {
                var encyclopediaData = Encyclopedia.GetData(info.DataIdentifier);

                // The new indicator depends only on the unlock level, while the update indicator
                // needs both a completed unlock and IsUpdated.
                _newIndicator.SetActive(Encyclopedia.IsUnlockedNow(encyclopediaData.UnlockLevel));
                _updateIndicator.SetActive((int) encyclopediaData.UnlockLevel >= (int) Encyclopedia.UnlockLevel.UnlockCompletely && encyclopediaData.IsUpdated);
                // Cleared after subclasses have read these per-index flags, so their update
                // animations play on this setup only.
                encyclopediaData.IsDataUpdated = 0;
            }
        }

        protected LevelThemeAsset GetCurrentLevelThemeAsset(EncyclopediaInfo encyclopediaInfo)
        {
            var levelThemes = Encyclopedia.ContentData.LevelThemes;
            // An order index outside the theme list falls back to theme 0: with five themes, index
            // 7 uses the first one. The list must hold at least one theme.
            var index = encyclopediaInfo.LevelThemeType.ToOrderIndex();

            if (index < 0 || index >= levelThemes.Count)
            {
                index = 0;
            }

            return levelThemes[index];
        }

        /// <summary>
        /// Adapts a coroutine and a skip callback to ISequentialAction; the index passed to
        /// OnExecute is ignored.
        /// </summary>
        private readonly struct UnlockAnimation : ISequentialAction
        {
            private readonly IEnumerator _onExecute;
            private readonly Action _onSkip;

            public UnlockAnimation(IEnumerator onExecute, Action onSkip)
            {
                _onExecute = onExecute;
                _onSkip = onSkip;
            }

            IEnumerator ISequentialAction.OnExecute(int index)
            {
                // Yielding the wrapped enumerator hands control to it, so this action lasts as
                // long as the cover coroutine.
                yield return _onExecute;
            }

            void ISequentialAction.OnSkip()
            {
                _onSkip?.Invoke();
            }
        }
    }
}

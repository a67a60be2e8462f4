/*
 * Shows an entry's task list and per-tier advantage lines, and stamps the entry's current tier.
 * The stamp is queued on a SequentialActionPlayer found among its parents only when the entry's
 * data asks for a tier-up animation; otherwise it jumps straight to its final frame. When the
 * player completes after a queued stamp, the stamp's handler may send the one-time S-rank tutorial
 * message.
 */
using TalviNex.Core.Animation;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Localization;

namespace TalviNex
{
    public class EncyclopediaTaskUI : MonoBehaviour
    {
        [SerializeField] private string _taskAdvantageTextFormat = "{0} {1}";
        [Header("References"), SerializeField] private EncyclopediaTaskView[] _taskViews;
        [SerializeField] private Animator _tierIconAnimator;
        [SerializeField] private TextMeshProUGUI[] _taskAdvantageTexts;
        [SerializeField] private GameObject _contentObject;
        [SerializeField] private GameObject _coverObject;

        [Header("Data"), SerializeField] private Color _activateAdvantageColor;
        [SerializeField] private Color _deactivateAdvantageColor;

        private SequentialActionPlayer _actionPlayer;
        private IEnumerator _untilEnabled;
        
        private void Awake()
        {
            _actionPlayer = GetComponentInParent<SequentialActionPlayer>();

            _untilEnabled = new WaitUntil(() => isActiveAndEnabled);
        }

        public void SetUp(EncyclopediaInfo info, IUIData uiData = null)
        {
            if (info == null)
            {
                // Returns with the view untouched, so it keeps whatever it showed before.
                Debug.LogWarning($"[도감] EncyclopediaInfo가 사용되지 않는 페이지에서 EncyclopediaTaskUI가 초기화 되었습니다.");
                return;
            }

            // With no tasks the cover replaces the content and no tier stamp is set up.
            if (info.Container.Tasks.Count <= 0)
            {
                _contentObject.SetActive(false);
                _coverObject.SetActive(true);
                return;
            }
            
            _contentObject.SetActive(true);
            _coverObject.SetActive(false);

            // Clears earlier completion handlers before SetUpTaskTier may add this page's stamp
            // handler.
            _actionPlayer.ClearCompleteEvent();

            var forceVisibleAllPages = uiData is EncyclopediaUIData { ForceVisibleAllPages: true };
            var tasks = info.Container.Tasks;
            for (var i = 0; i < _taskViews.Length; i++)
            {
                if (i < tasks.Count)
                {
                    _taskViews[i].gameObject.SetActive(true);
                    _taskViews[i].SetUp(info, tasks[i], _actionPlayer, forceVisibleAllPages);
                }
                else
                {
                    _taskViews[i].gameObject.SetActive(false);
                }
            }

            for (var i = 0; i < _taskAdvantageTexts.Length; i++)
            {
                if (info.Container.Advantages != null && i < info.Container.Advantages.Length)
                {
                    // Tier characters are looked up from 1, so advantage 0 is labeled with tier 1.
                    var tier = info.Container.GetTierCharacter(i + 1);
                    _taskAdvantageTexts[i].gameObject.SetActive(true);
                    _taskAdvantageTexts[i].text = string.Format(_taskAdvantageTextFormat, tier, info.Container.Advantages[i].IsEmpty ? "-" : info.Container.Advantages[i].GetLocalizedString());
                    // An advantage is active once the tier reaches its position: at CurrentTier 2,
                    // advantages 0 and 1 use the active color and advantage 2 uses the inactive
                    // one.
                    _taskAdvantageTexts[i].color = i <= info.Container.CurrentTier - 1 ? _activateAdvantageColor : _deactivateAdvantageColor;
                }
                else
                {
                    _taskAdvantageTexts[i].gameObject.SetActive(false);
                }
            }

            // Hidden until the stamp runs or is skipped; it stays hidden at tier 0.
            _tierIconAnimator.gameObject.SetActive(false);
            
            SetUpTaskTier(info, forceVisibleAllPages);
        }
        
        private void SetUpTaskTier(EncyclopediaInfo info, bool forceVisibleAllPages)
        {
            if (info.Container.CurrentTier > 0)
            {
                var animation = new StampAnimation(info, _tierIconAnimator);
                var data = Encyclopedia.GetData(info.DataIdentifier);

                // Forced-visible pages and entries with no pending tier-up show the final stamp
                // frame without queueing anything.
                if (forceVisibleAllPages || !data.PlayTierUpAnimation)
                {
                    animation.OnSkip();
                    return;
                }

                _actionPlayer.OnComplete += animation.Complete;
                // Cleared as soon as the stamp is queued, so it plays once even if the page is set
                // up again.
                data.PlayTierUpAnimation = false;

                // True only when the tutorial has not run and the entry has reached its top tier;
                // the flag passed to Add is then false for this stamp.
                var isSRankTutorial = !StaticVariable.AlreadyPlaySRankTutorial && !(info.Container.CurrentTier < info.Container.NumberOfTiers);
                _actionPlayer.Add(animation, 3, !isSRankTutorial);
            }
        }
        
        private readonly struct StampAnimation : ISequentialAction
        {
            private readonly EncyclopediaInfo _info;
            private readonly Animator _animator;

            public StampAnimation(EncyclopediaInfo info, Animator animator)
            {
                _info = info;
                _animator = animator;
            }
            
            /// <summary>
            /// Plays the tier's state from its start on the default layer and waits for it to
            /// finish.
            /// </summary>
            public IEnumerator OnExecute(int index)
            {
                _animator.gameObject.SetActive(true);

                var stateName = _info.Container.GetStampAnimationStateByTier(_info.Container.CurrentTier);
                _animator.Play(stateName, -1, 0f);
                yield return _animator.WaitForCompletion(stateName);
            }

            public void OnSkip()
            {
                _animator.gameObject.SetActive(true);

                var stateName = _info.Container.GetStampAnimationStateByTier(_info.Container.CurrentTier);
                // Normalized time 1 jumps to the last frame, leaving the stamp shown without
                // animating.
                _animator.Play(stateName, -1, 1f);
            }

            /// <summary>
            /// The static flag is set right after sending, so later completions do not send the
            /// message again; it is sent only for a creature entry at its top tier.
            /// </summary>
            public void Complete()
            {
                if (!StaticVariable.AlreadyPlaySRankTutorial
                    && _info.Container.CurrentTier >= _info.Container.NumberOfTiers 
                    && _info is CreatureInfo)
                {
                    GameplayIngredients.Messager.Send("PlaySRankTutorial", null);
                    StaticVariable.AlreadyPlaySRankTutorial = true;
                }
            }
        }
    }
}

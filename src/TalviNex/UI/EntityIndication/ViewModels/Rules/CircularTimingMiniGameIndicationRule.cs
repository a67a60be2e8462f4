/*
 * Makes an indicator qualify only while a circular timing mini-game is on screen. The rule listens
 * to the controller's show and hide events, flips a flag, and asks the indicator to re-evaluate.
 * Judge results from the controller are forwarded to the data asset.
 */
using TalviNex.UI.CircularTimingMiniGame;
using TriInspector;
using UnityEngine;

namespace TalviNex.UI.EntityIndication.ViewModels.Rules
{
    using JudgeResult = UI.CircularTimingMiniGame.JudgeResult;
    
    /// <summary>
    /// 타이밍 미니게임 실행 중 여부를 감지하는 규칙
    /// </summary>
    public class CircularTimingMiniGameIndicationRule : EntityIndicationRule
    {
        [SerializeField]
        [Required]
        private CircularTimingMiniGameData _data;

        [SerializeField]
        [Required]
        private CircularTimingMiniGameController _miniGameController;

        /// <summary>
        /// Starts false and is reset by OnInitialize, so an indicator only qualifies after the
        /// controller raises OnShow following initialization.
        /// </summary>
        private bool _isPlayingMiniGame = false;

        public override bool IsQualified()
        {
            return _isPlayingMiniGame;
        }

        protected override void OnInitialize(EntityIndicatorUIViewModel indicator)
        {
            _isPlayingMiniGame = false;

            // Both serialized references must be assigned; these subscriptions are removed one for
            // one in OnDispose.
            _miniGameController.OnJudge += OnJudgeScore;
            _miniGameController.OnShow += SetPlaying;
            _miniGameController.OnHide += ResetPlaying;

            _miniGameController.SetData(_data);
        }

        protected override void OnDispose()
        {
            _miniGameController.OnJudge -= OnJudgeScore;
            _miniGameController.OnShow -= SetPlaying;
            _miniGameController.OnHide -= ResetPlaying;
        }

        private void OnJudgeScore(JudgeResult result)
        {
            _data.JudgeScore(result);
        }

        private void SetPlaying()
        {
            _isPlayingMiniGame = true;
            RequestUpdateVisibility();
        }

        private void ResetPlaying()
        {
            _isPlayingMiniGame = false;
            RequestUpdateVisibility();
        }
    }
}

/*
 * Hides the indicator while any of the selected pause kinds is active. Type is a flag set over
 * game time, Unity time and input, and IsQualified fails if any selected kind is currently paused.
 * All six pause and resume events of the static PauseController share one handler, which only
 * requests a re-evaluation.
 */
using System;
using UnityEngine;

namespace TalviNex.UI.EntityIndication.ViewModels.Rules
{
    [Serializable]
    public class PauseIndicationRule : EntityIndicationRule
    {
        /// <summary>
        /// 퍼즈 타입 설정
        ///
        /// 인풋, 게임 시간, 유니티 시간 퍼즈이 3가지를 지원함.
        /// </summary>
        [SerializeField]
        [HideInInspector]
        private PauseType _type = PauseType.Input;

        /// <summary>
        /// Setting Type at runtime re-evaluates visibility at once; in edit mode the value is only
        /// stored.
        /// </summary>
        public PauseType Type
        {
            get
            {
                return _type;
            }
            set
            {
                _type = value;
                if (Application.isPlaying)
                {
                    RequestUpdateVisibility();
                }
            }
        }
        
        protected override void OnInitialize(EntityIndicatorUIViewModel indicator)
        {
            PauseController.OnGameTimePause += PauseController_PauseResumePerformed;
            PauseController.OnGameTimeResume += PauseController_PauseResumePerformed;
            PauseController.OnUnityTimePause += PauseController_PauseResumePerformed;
            PauseController.OnUnityTimeResume += PauseController_PauseResumePerformed;
            
            PauseController.OnInputPause += PauseController_PauseResumePerformed;
            PauseController.OnInputResume += PauseController_PauseResumePerformed;
        }

        private void PauseController_PauseResumePerformed()
        {
            RequestUpdateVisibility();
        }
        
        public override bool IsQualified()
        {
            // None selects no pause kinds, so nothing can disqualify the indicator.
            if (Type == PauseType.None)
            {
                return true;
            }
        
            // Example: with Type = GameTime | Input, a paused Unity clock is ignored, but a paused
            // game clock or paused input returns false.
            if (Type.HasFlag(PauseType.GameTime) && PauseController.IsGameTimePaused)
            {
                return false;
            }
        
            if (Type.HasFlag(PauseType.UnityTime) && PauseController.IsUnityTimePaused)
            {
                return false;
            }
        
            if (Type.HasFlag(PauseType.Input) && PauseController.IsInputPaused)
            {
                return false;
            }
        
            return true;
        }
        
        /// <summary>
        /// Must match the subscriptions in OnInitialize one for one, since a handler left on a
        /// static event keeps the rule alive and reacting.
        /// </summary>
        protected override void OnDispose()
        {
            PauseController.OnGameTimePause -= PauseController_PauseResumePerformed;
            PauseController.OnGameTimeResume -= PauseController_PauseResumePerformed;
            PauseController.OnUnityTimePause -= PauseController_PauseResumePerformed;
            PauseController.OnUnityTimeResume -= PauseController_PauseResumePerformed;
            
            PauseController.OnInputPause -= PauseController_PauseResumePerformed;
            PauseController.OnInputResume -= PauseController_PauseResumePerformed;
        }
    }
}

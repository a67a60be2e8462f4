/*
 * Offers sleep through a confirmation popup and then performs the sleep. SleepPopup builds a
 * localized prompt naming the wake-up time and, on confirmation, runs the FadeInOutHelper
 * sequence. Sleep sets the clock to the wake-up time, applies visuals immediately and restores
 * fatigue. It then notifies a named event, and in that event's callback it moves the player to the
 * labelled wake position and snaps the follow camera there.
 */
using GameplayIngredients;
using PixelCrushers;
using TalviNex.Time;
using TalviNex.VisualControl;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Localization;
using UnityEngine.Localization.Settings;

namespace TalviNex
{
    public class SleepHelper : MonoBehaviour
    {
        [SerializeField] private string _awakenPositionTag = string.Empty;
            
        [Header("잠자기 설정")]
        [SerializeField] private int _wakeUpHour = 8;
        [SerializeField] private int _wakeUpMinute = 0;
        [SerializeField] private bool _ifAwakeThenFullStamina = true;
        
        [Header("팝업 설정")]
        [SerializeField] private LocalizedString _popupTodayText;
        [SerializeField] private LocalizedString _popupTomorrowText;
        [SerializeField] private FadeInOutHelper _fadeInOutHelper;
        [Tooltip("상호작용 시 뜰 팝업 프리팹을 넣습니다. none인 경우 기본 프리팹을 사용합니다.")]
        [SerializeField] private TwoButtonPopup _twoButtonPopupPrefab = null;

        public void SleepPopup()
        {
            var wakeUpTime = TimeManager.CurrentTime.Date + new GameTime(_wakeUpHour, _wakeUpMinute, 0);
            // If the current time is at or past today's wake-up time, waking falls on the next
            // day, so the "tomorrow" text is chosen. For example, with a wake-up time of 08:00, a
            // current time of 23:10 picks tomorrow and 05:30 picks today.
            var text = TimeManager.CurrentTime >= wakeUpTime ? _popupTomorrowText : _popupTodayText;
            // The single argument is zero-padded HH:mm. For example, hour 8 and minute 5 give
            // "08:05".
            text.Arguments = new object[]{ $"{_wakeUpHour:00}:{_wakeUpMinute:00}" };

            TwoButtonPopup.Show(_twoButtonPopupPrefab, true, text, null, _fadeInOutHelper.Fade, null, null);
        }
        
        public void Sleep(string eventName)
        {
            TimeManager.SetTargetTime(_wakeUpHour, _wakeUpMinute);
            RuntimeVisualPresetApplier.Instance.ChangeVisualImmediately();
            
            var player = PlayerCharacterFinder.GameObject;
            var fatigue = player.GetComponentInChildren<Fatigue>();
            // The maximum is restored on every sleep; current fatigue is refilled only when the
            // full-stamina option is on.
            fatigue.RecoverMaxFatiguePercent(1.0f);
            if (_ifAwakeThenFullStamina) 
            {
                fatigue.RecoverFatiguePercent(1.0f);
            }
            
            EventTriggerManager.NotifyWithCallback(eventName, this, () =>
            {
                var playerTransform = player.transform;
                // This runs only when the event's callback fires. The Cinemachine camera is then
                // forced onto the new position, so it starts at the player instead of travelling
                // there from its previous spot.
                playerTransform.position = PositionUtility.GetPositionForLabel(_awakenPositionTag);

                var cinemachineCamera = CameraManager.Instance.PlayerFollowCamera;
                cinemachineCamera.ForceCameraPosition(playerTransform.position, Quaternion.identity);
            });
        }
    }
}

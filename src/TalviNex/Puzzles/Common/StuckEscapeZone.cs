/*
 * Offers a player who stays inside this trigger zone too long a two-button popup that either
 * teleports them to a safe point or postpones the offer. Entering the zone starts a timer, and
 * staying in it compares the elapsed time against a threshold that grows with each postponement.
 * The popup callbacks reset the timer and either arm the delayed teleport or raise the repeat
 * count. Once the repeat count passes the configured maximum, no popup is shown until the player
 * enters the zone again.
 */
using TalviNex.Utility;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Localization;

namespace TalviNex.Puzzles.Common
{
    public class StuckEscapeZone : MonoBehaviour
    {
        [SerializeField] private float _stuckThreshold; // 갇힘 기준 시간
        [SerializeField] private float _teleportDelay; // 텔레포트 딜레이
        [SerializeField] private int _maxRepeatCount; // 팝업을 띄우는 최대 반복 횟수

        // 팝업
        [SerializeField] private LocalizedString _popupTitle; // 팝업 제목
        [SerializeField] private LocalizedString _popupContents; // 팝업 내용
        [SerializeField] private LocalizedString _popupLeftButtonText; // 팝업 왼쪽 버튼 내용
        [SerializeField] private LocalizedString _popupRightButtonText; // 팝업 오른쪽 버튼 내용

        [SerializeField] private Transform _safePosition;

        /// <summary>
        /// Starts at 1 on entry and multiplies the stuck threshold, so each decline pushes the next
        /// popup further out.
        /// </summary>
        private int _repeatCount; // 팝업을 띄운 횟수
        /// <summary>
        /// Reset on entry and again by either popup button, so every delay is measured from the
        /// latest of those moments.
        /// </summary>
        private float _enteredTime;

        private bool _activateTeleport; // 텔레포트 활성화
        private bool _showingPopup;

        private void OnTriggerEnter2D(Collider2D other)
        {
            if (!other.CompareTag("Player"))
            {
                return;
            }

            // Only entry resets the counters; there is no exit handler, so leaving the zone and
            // coming back starts the popup cycle over.
            _enteredTime = UnityEngine.Time.time;
            _repeatCount = 1;
        }

        private void OnTriggerStay2D(Collider2D other)
        {
            // Nothing runs while a popup is open or after the player has declined too often, which
            // keeps one popup on screen at a time.
            if (_showingPopup || _repeatCount > _maxRepeatCount || !other.CompareTag("Player"))
            {
                return;
            }

            var durationTime = UnityEngine.Time.time - _enteredTime;

            // An armed teleport waits _teleportDelay seconds after the left button and only fires
            // while the player is still in the zone.
            if (_activateTeleport)
            {
                if (durationTime >= _teleportDelay)
                {
                    PlayerCharacterFinder.GameObject.transform.position = _safePosition.position;
                    _activateTeleport = false;
                }
            }
            else if (durationTime >= _stuckThreshold * _repeatCount)
            {
                _showingPopup = true;

                // The left button arms the teleport, and the right button declines and increments
                // the repeat count.
                TwoButtonPopup.Show(true,
                    _popupContents,
                    _popupLeftButtonText, () =>
                    {
                        _enteredTime = UnityEngine.Time.time;
                        _activateTeleport = true;
                        _showingPopup = false;
                    },
                    _popupRightButtonText, () =>
                    {
                        _enteredTime = UnityEngine.Time.time;
                        ++_repeatCount;
                        _showingPopup = false;
                    },
                    title: _popupTitle);
            }
        }
    }
}

/*
 * Tracks how many components have paused the star sea cave puzzle and blocks the player from
 * releasing grabbed objects while any pause is held. Each Pause must be matched by a Resume. Only
 * the first pause and the last resume change the player grabber, while every call is forwarded to
 * the shared pause controller along with the calling component.
 */
using TalviNex.Grabbing;
using UnityEngine;

namespace TalviNex.Puzzles.StarSeaCave
{
    public static class StarSeaCavePuzzlePauseManager
    {
        /// <summary>
        /// Shared across every caller, so one pause from a slide and one from another component
        /// need two resumes.
        /// </summary>
        private static int _pauseCount;
        /// <summary>
        /// Looked up lazily on first use and fetched again if the cached reference has been
        /// destroyed.
        /// </summary>
        private static ObjectGrabber _playerObjectGrabber;

        public static void Pause(Component component)
        {
            var info = new PauseResumeExecuteInfo(component);

            // Only the move from 0 to 1 changes the grabber; with two pauses and one resume the
            // count goes 2 to 1 and release stays blocked.
            if (_pauseCount == 0)
            {
                if (!_playerObjectGrabber)
                {
                    _playerObjectGrabber = PlayerCharacterFinder.GetComponentOfPC<ObjectGrabber>();
                }

                _playerObjectGrabber.AllowRelease = false;
            }

            _pauseCount++;

            PauseController.Pause(PauseType.StarSeaCavePuzzle, info);
        }

        public static void Resume(Component component)
        {
            var info = new PauseResumeExecuteInfo(component);

            // Only the resume that takes the count from 1 to 0 allows releasing again.
            if (_pauseCount == 1)
            {
                if (!_playerObjectGrabber)
                {
                    _playerObjectGrabber = PlayerCharacterFinder.GetComponentOfPC<ObjectGrabber>();
                }

                _playerObjectGrabber.AllowRelease = true;
            }

            _pauseCount--;

            // A surplus resume is logged with the amount it went below zero, for example a count
            // of -1 reports 1.
            if (_pauseCount < 0)
            {
                Debug.LogError($"[{nameof(StarSeaCavePuzzlePauseManager)}] Pause보다 Resume이 많이 호출됐습니다.\n" + $"{-_pauseCount}만큼 호출됨");
            }

            // The pause controller is called on every resume, including surplus ones.
            PauseController.Resume(PauseType.StarSeaCavePuzzle, info);
        }
    }
}

/*
 * Drives a Rigidbody2D along the waypoints of a DOTweenPath on the same object, shifting every
 * waypoint by the object's local position at the moment Execute runs. It copies the path
 * component's duration, path type, mode, resolution, closed flag, ease, update type and loops onto
 * a new tween. OnValidate fills the two references from sibling components, Start can run Execute
 * on its own, and Stop or OnDisable kill the stored tween.
 */
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using NaughtyAttributes;
using UnityEngine;

namespace TalviNex
{
    [RequireComponent(typeof(Rigidbody2D), typeof(DOTweenPath))]
    public class DoTweenPathLocalMover : MonoBehaviour
    {
        [SerializeField] private bool _playOnStart;
        [SerializeField] private DOTweenPath _doTweenPath;
        [SerializeField] private Rigidbody2D _rigidbody2D;

        private Tween _localPathMoveTween;

        private void OnValidate()
        {
            if (_rigidbody2D == null)
            {
                _rigidbody2D = gameObject.GetComponent<Rigidbody2D>();
            }

            if (_doTweenPath == null)
            {
                _doTweenPath = gameObject.GetComponent<DOTweenPath>();
            }
        }

        private void Start()
        {
            if (_playOnStart)
            {
                Execute();
            }
        }

        /// <summary>
        /// Adds the x and y of the local position to each waypoint and drops z; for example, local
        /// position (2, 1) and waypoint (3, 0, 5) give (5, 1).
        /// </summary>
        private IEnumerable<Vector2> SetWayPointByObjectPosition(IEnumerable<Vector3> wayPoints)
        {
            var localPosition = transform.localPosition;
            return wayPoints.Select(wayPoint =>
                new Vector2(wayPoint.x + localPosition.x, wayPoint.y + localPosition.y));
        }

        public void Execute()
        {
            var wayPoints = SetWayPointByObjectPosition(_doTweenPath.wps);
            _localPathMoveTween = _rigidbody2D
                .DOLocalPath(wayPoints.ToArray(), _doTweenPath.duration, _doTweenPath.pathType,
                    _doTweenPath.pathMode, _doTweenPath.pathResolution, Color.cyan)
                .SetOptions(_doTweenPath.isClosedPath)
                .SetEase(_doTweenPath.easeType)
                .SetUpdate(_doTweenPath.updateType);
            // A loop count of zero leaves the tween's loop setting untouched.
            if (_doTweenPath.loops != 0)
            {
                _localPathMoveTween.SetLoops(_doTweenPath.loops, _doTweenPath.loopType);
            }

            _localPathMoveTween.Play();
        }

        public void Stop()
        {
            // Checks for null because Stop can run from OnDisable before Execute has ever built a
            // tween.
            if (_localPathMoveTween != null && _localPathMoveTween.active)
            {
                _localPathMoveTween.Kill();
            }
        }

        public void ChangeTweenTimeScale(float scale)
        {
            _localPathMoveTween.timeScale = scale;
        }

        private void OnDisable()
        {
            Stop();
        }
    }
}

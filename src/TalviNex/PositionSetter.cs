/*
 * Moves the attached GameObject's transform to serialized world or local positions whenever the
 * component is enabled, and exposes the same setters for other code to call.
 */
using UnityEngine;

namespace TalviNex
{
    public class PositionSetter : MonoBehaviour
    {
        [SerializeField]
        private Vector3 _position;
        [SerializeField]
        private Vector3 _localPosition;
        [SerializeField]
        private bool _updatePositionOnEnabled;
        [SerializeField]
        private bool _updateLocalPositionOnEnabled;

        private void OnEnable()
        {
            if (_updatePositionOnEnabled)
            {
                SetPosition(_position);
            }

            // When both flags are set, the local position is applied second, so it overrides the
            // world position that was just set.
            if (_updateLocalPositionOnEnabled)
            {
                SetLocalPosition(_localPosition);
            }
        }

        public void SetPosition(Vector3 position)
            => transform.position = position;

        public void SetLocalPosition(Vector3 localPosition)
            => transform.localPosition = localPosition;
    }
}

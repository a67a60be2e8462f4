using UnityEngine;

namespace TalviNex
{
    /// <summary>
    /// Moves objects to points given by coordinates or by the name of a marker object (a
    /// "position label").
    /// </summary>
    public static class PositionUtility
    {
        /// <summary>
        /// Where the marker of that name stands; the origin, with a warning, when there is none.
        /// </summary>
        public static Vector3 GetPositionForLabel(string label)
        {
            var marker = string.IsNullOrEmpty(label) ? null : GameObject.Find(label);
            if (!marker)
            {
                Debug.LogWarning($"[PositionUtility] There is no position labelled '{label}'.");
                return Vector3.zero;
            }

            return marker.transform.position;
        }

        /// <summary>
        /// Puts the target on the marker, keeping its depth; a player is placed through its
        /// Rigidbody2D so physics does not pull it back.
        /// </summary>
        public static void MovePosition(GameObject target, string positionTag, bool isPlayer = false)
        {
            if (!target) return;

            Place(target, GetPositionForLabel(positionTag), isPlayer);
        }

        public static void MovePosition(string targetName, Vector2 position)
        {
            var target = GameObject.Find(targetName);
            if (!target)
            {
                Debug.LogWarning($"[PositionUtility] There is no object named '{targetName}'.");
                return;
            }

            Place(target, position, false);
        }

        /// <summary>
        /// Moves the object with the tag; with <paramref name="useTransition"/> the screen is
        /// uncovered onto the new place.
        /// </summary>
        public static void MovePositionWithTag(string tag, Vector2 position, bool useTransition)
        {
            var target = GameObject.FindWithTag(tag);
            if (!target) return;

            Place(target, position, tag == "Player");
            if (useTransition)
            {
                ScreenTransition.FadeIn();
            }
        }

        private static void Place(GameObject target, Vector2 position, bool useRigidbody)
        {
            var destination = new Vector3(position.x, position.y, target.transform.position.z);
            if (useRigidbody && target.TryGetComponent(out Rigidbody2D body))
            {
                body.position = position;
            }
            target.transform.position = destination;
        }
    }
}

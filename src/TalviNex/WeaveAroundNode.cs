/*
 * Marks a point the selector can choose, exposing its world position.
 */
using UnityEngine;

namespace TalviNex
{
    public class WeaveAroundNode : MonoBehaviour
    {
        public Vector3 Position => transform.position;
    }
}

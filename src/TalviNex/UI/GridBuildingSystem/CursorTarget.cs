/*
 * Supplies a custom world position for the navigation cursor through a child transform.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TalviNex.UI.GridBuildingSystem
{
    public class CursorTarget : MonoBehaviour
    {
        [SerializeField] private Transform _cursorPosition;

        public Vector2 Position => _cursorPosition.position;
    }
}

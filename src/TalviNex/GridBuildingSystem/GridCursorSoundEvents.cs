/*
 * Three inspector events that GridCursor invokes when a held prop moves to a new cell, is placed
 * or is rotated.
 */
using UnityEngine;
using UnityEngine.Events;


namespace TalviNex.GridBuildingSystem
{
    public class GridCursorSoundEvents : MonoBehaviour
    {
        public UnityEvent OnHoldingPropMoved;
        public UnityEvent OnHoldingPropPlaced;
        public UnityEvent OnHoldingPropRotated;
    }
}

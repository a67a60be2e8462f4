/*
 * Fixed cycle of the four prop rotations, Front, Right, Back and Left, with index conversion and
 * next and previous stepping that wraps around the ends.
 */
using System;
using UnityEngine;

namespace TalviNex.GridBuildingSystem
{
    public static class PropRotations
    {
        private static readonly PropRotation[] _propRotations = 
        {
            PropRotation.Front, 
            PropRotation.Right, 
            PropRotation.Back, 
            PropRotation.Left
        };
        
        /// <summary>
        /// An out-of-range index logs an error and returns Front.
        /// </summary>
        public static PropRotation GetRotation(int index)
        {
            if (index < 0 || index >= _propRotations.Length)
            {
                Debug.LogError($"[꾸미기] index={index} 값에 대응하는 회전 방향이 없습니다!");
                return PropRotation.Front;
            }
            
            return _propRotations[index];
        }
        
        /// <summary>
        /// Returns -1 for any value outside the four listed rotations.
        /// </summary>
        public static int GetIndex(this PropRotation rotation)
        {
            switch (rotation)
            {
                case PropRotation.Front: return 0;
                case PropRotation.Right: return 1;
                case PropRotation.Back: return 2;
                case PropRotation.Left: return 3;
                default: return -1;
            }
        }
        
        /// <summary>
        /// Left at index 3 steps to 4 and wraps to Front; an unlisted rotation has index -1 and
        /// steps to 0, also Front.
        /// </summary>
        public static PropRotation GetNextRotation(PropRotation rot)
        {
            var index = Array.FindIndex(_propRotations, x => x == rot);
            index++;
            if (index >= _propRotations.Length)
                index = 0;
            return GetRotation(index);
        }
        
        /// <summary>
        /// Front at index 0 steps to -1 and wraps to Left; an unlisted rotation steps from -1 to
        /// -2, which also wraps to Left.
        /// </summary>
        public static PropRotation GetPreviousRotation(PropRotation rot)
        {
            var index = Array.FindIndex(_propRotations, x => x == rot);
            index--;
            if (index < 0)
                index = _propRotations.Length - 1;
            return GetRotation(index); 
        }
    }
}

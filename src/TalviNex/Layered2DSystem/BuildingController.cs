/*
 * Switches which floors of a building are visible. Each Floor is a group of GameObjects that are
 * activated or deactivated together. Going inside shows one inner floor and hides every outer
 * floor. Going outside or resetting does the opposite.
 */
using System;
using NaughtyAttributes;
using UnityEngine;

namespace TalviNex.Layered2DSystem
{
    public class BuildingController : MonoBehaviour
    {
        [SerializeField]
        private Floor[] _inners;
        [SerializeField]
        private Floor[] _outers;
    
        /// <summary>
        /// If _inners has 3 floors, SetInnerFloor(1) hides all outer floors and activates only
        /// inner floor 1. SetInnerFloor(3) only logs a warning and changes nothing.
        /// </summary>
        public void SetInnerFloor(int floor)
        {
            // Each method checks the floor against its own array.
            if (floor < 0 || floor >= _inners.Length)
            {
                Debug.LogWarning($"[{nameof(BuildingController)}] '{floor}층'은 범위를 벗어난 값입니다!");
                return;
            }
    
            foreach (Floor outer in _outers)
                outer.SetActive(false);
    
            for (var i = 0; i < _inners.Length; i++)
                _inners[i].SetActive(i == floor);
        }
    
        /// <summary>
        /// The index is only range-checked. Any valid value gives the same result: all outer floors
        /// shown and all inner floors hidden.
        /// </summary>
        public void SetOuterFloor(int floor)
        {
            if (floor < 0 || floor >= _outers.Length)
            {
                Debug.LogWarning($"[{nameof(BuildingController)}] '{floor}층'은 범위를 벗어난 값입니다!");
                return;
            }
            
            foreach (Floor outer in _outers)
                outer.SetActive(true);
    
            foreach (Floor inner in _inners)
                inner.SetActive(false);
        }
        
        /// <summary>
        /// An inspector button that puts the building back into the same state that SetOuterFloor
        /// produces.
        /// </summary>
        [Button("건물 상태 초기화")]
        private void ResetBuilding()
        {
            foreach (Floor inner in _inners)
                inner.SetActive(false);

            foreach (Floor outer in _outers)
                outer.SetActive(true);
        }
        
        [Serializable]
        private class Floor
        {
            public GameObject[] _objects;
    
            public void SetActive(bool value)
            {
                foreach (GameObject obj in _objects)
                    obj.SetActive(value);
            }
        }
    }
}

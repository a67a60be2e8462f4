/*
 * When an object tagged Player enters this 2D trigger, it tells a BuildingController to show
 * either one inner floor or the outer floors, using the serialized floor index.
 */
using UnityEngine;

namespace TalviNex.Layered2DSystem
{
    public class BuildingEnterTrigger : MonoBehaviour
    {
        [SerializeField]
        private BuildingController _controller;
        [SerializeField]
        private int _floor;
        
        [SerializeField]
        private Mode _mode;
    
        private void OnTriggerEnter2D(Collider2D col)
        {
            // Any other collider entering the trigger is ignored.
            if(col.CompareTag("Player") == false)
                return;
    
            switch (_mode)
            {
                // _floor must fall within the controller's inner (or outer) floors, otherwise it only
                // logs a warning.
                case Mode.Inner:
                    _controller.SetInnerFloor(_floor);
                    break;
                case Mode.Outer:
                    _controller.SetOuterFloor(_floor);
                    break;
            }
        }
    
        /// <summary>
        /// Chooses which controller method the trigger calls.
        /// </summary>
        private enum Mode
        {
            Inner,
            Outer
        }
    }
}

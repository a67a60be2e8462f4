/*
 * At Start, replaces _originalSortingGroup with a new child GameObject that carries a SortingGroup
 * of the same order and layer, and moves every _targets transform under it. The event handlers
 * then move only that group along Z: OnEnter sets its world Z, and OnExit puts its local Z back to
 * 0. Both rely on Start having set _sortingGroupTransform.
 */
using UnityEngine;
using UnityEngine.Rendering;

namespace TalviNex.Layered2DSystem
{
    public class Layered2DSortingGroupPacker : MonoBehaviour, Layered2DSortingOrderChangeTrigger.IEventHandler
    {
        [SerializeField] private SortingGroup _originalSortingGroup;
        [SerializeField] private Transform[] _targets;

        private Transform _sortingGroupTransform;
        
        private void Start()
        {
            PackSortingGroup();
        }

        private void PackSortingGroup()
        {
            var newGameObject = new GameObject("SortingGroup");
            var sortingGroup = newGameObject.AddComponent<SortingGroup>();

            sortingGroup.sortingOrder = _originalSortingGroup.sortingOrder;
            sortingGroup.sortingLayerID = _originalSortingGroup.sortingLayerID;
            
            // Destroy is deferred to the end of the frame, and its values were read just before.
            Destroy(_originalSortingGroup);

            _sortingGroupTransform = newGameObject.transform;
            
            foreach (var tr in _targets)
            {
                // With worldPositionStays false, each target keeps its local offset, now relative
                // to the group, which sits at this object's origin once parented.
                tr.SetParent(_sortingGroupTransform, false);
            }
            
            _sortingGroupTransform.SetParent(transform, false);
        }
        
        void Layered2DSortingOrderChangeTrigger.IEventHandler.OnEnter(float z)
        {
            var pos = _sortingGroupTransform.position;
            pos.z = z;
            _sortingGroupTransform.position = pos;
        }

        void Layered2DSortingOrderChangeTrigger.IEventHandler.OnExit()
        {
            var pos = _sortingGroupTransform.localPosition;
            pos.z = 0;
            _sortingGroupTransform.localPosition = pos;
        }
    }
}

/*
 * Spawns a held object under a configured parent and later removes it. Hold instantiates the
 * prefab at a local offset and, if the copy has DirectionEvents, gives it this object's Animator
 * so it matches the current facing. Release destroys the instance and clears the reference.
 */
using UnityEngine;

namespace TalviNex
{
    [System.Obsolete("오브젝트 들기 기능이 범용성을 위해 대체되었습니다.")]
    public class ObjectHolder : MonoBehaviour
    {
        [SerializeField]
        private Transform _objectParent;
        
        [SerializeField]
        private Vector3 _spawnOffset;

        [Utility.Attribute.ReadOnly] private GameObject _holdingObject;
        
        public void Hold(GameObject holdObjectPrefab)
        {
            // 들고 있는 오브젝트 생성
            _holdingObject = Instantiate(holdObjectPrefab, _objectParent);
            // This is set after parenting, so the offset is relative to _objectParent rather than
            // to world space.
            _holdingObject.transform.localPosition = _spawnOffset;
            
            // 애니메이션 방향에 맞춰 처리
            if (_holdingObject.TryGetComponent<Utility.DirectionEvents>(out var holdingObjectAnim))
            {
                holdingObjectAnim.Animator = GetComponent<Animator>();
                holdingObjectAnim.CheckDirection();
            }
        }
        
        public void Release()
        {
            // Calling Release with nothing held, or a second time, does nothing.
            if (_holdingObject == null)
            {
                return;
            }
            
            // 들고 있는 오브젝트 제거
            Destroy(_holdingObject.gameObject);
            // Clearing the field lets the null check above catch repeat calls.
            _holdingObject = null;
        }
    }
}

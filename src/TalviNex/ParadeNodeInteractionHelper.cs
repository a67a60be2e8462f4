using UnityEngine;

namespace TalviNex
{
    /// <summary> 상호작용 컴포넌트를 ParadeNode와 연결해주는 도우미 클래스 </summary>
    public class ParadeNodeInteractionHelper : MonoBehaviour
    {
        //================================================================================
        // 변수
        //================================================================================

        [SerializeField]
        private ParadeNode _paradeNode;

        //================================================================================
        // UnityEvent를 사용하기 위한 공개 인터페이스
        //================================================================================
        #region UnityEvent를 사용하기 위한 공개 인터페이스

        /// <summary> 상호작용 됐을 때 호출되어야 함 </summary>
        public void UnityEvent_OnInteract(GameObject interactor, string label)
        {
            // interactor의 ParadeNode를 찾음
            if (interactor.GetComponentInParent<ParadeNode>() is ParadeNode parent)
            {
                // A node that already follows someone ignores further interactions instead of
                // switching chains.
                if (_paradeNode.HasFront) { return; }

                // 찾은 곳의 제일 끝에 바인드
                parent.AddNodeAtLast(_paradeNode);
            }
        }

        #endregion

        //================================================================================
        // MonoBehaviour API
        //================================================================================
        #region MonoBehaviour API

        private void OnValidate()
        {
            // 에디터에서 미리 할당
            if (!_paradeNode)
            {
                // Filled in the editor only when empty, so a reference set by hand is kept.
                _paradeNode = GetComponentInParent<ParadeNode>();
            }
        }

        #endregion
    }
}

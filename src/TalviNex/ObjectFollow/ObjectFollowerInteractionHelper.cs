using UnityEngine;

namespace TalviNex.ObjectFollow
{
    /// <summary> 상호작용 컴포넌트를 ObjectFollower와 연결해주는 도우미 클래스 </summary>
    public class ObjectFollowerInteractionHelper : MonoBehaviour
    {
        //================================================================================
        // 변수
        //================================================================================

        [SerializeField]
        private ObjectFollower _follower;

        //================================================================================
        // UnityEvent를 사용하기 위한 공개 인터페이스
        //================================================================================
        #region UnityEvent를 사용하기 위한 공개 인터페이스

        /// <summary> 상호작용 됐을 때 호출되어야 함 </summary>
        public void UnityEvent_OnInteract(GameObject interactor, string label)
        {
            // interactor의 ObjectFollowController를 찾음
            if (interactor.GetComponentInParent<ObjectFollowController>() is { } controller)
            {
                // 찾은 곳의 무리에 참가
                controller.AddFollower(_follower);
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
            if (!_follower)
            {
                // Set in the editor only when empty, so a hand-set reference is kept.
                _follower = GetComponentInParent<ObjectFollower>();
            }
        }

        #endregion
    }
}

using UnityEngine;

namespace TalviNex
{
    /// <summary>
    /// KeyGuideGroup의 활성화 상태와 함께 가이드 표시/숨김을 관리합니다.
    /// 이 컴포넌트가 활성화되면 지정된 KeyGuideGroup이 표시되고, 비활성화되면 숨겨집니다.
    /// </summary>
    [DisallowMultipleComponent]
    public class KeyGuideGroupVisibleController : MonoBehaviour
    {
        [SerializeField]
        private KeyGuideGroup _keyGuideGroup;

        /// <summary>
        /// Pairs Show and Hide with this component's enabled state, so enabling it pushes the group
        /// and disabling it pops the group.
        /// </summary>
        private void OnEnable()
        {
            if (_keyGuideGroup == null)
            {
                Debug.LogWarning("'" + gameObject.name + "'의 KeyGuideGroup이 Null입니다.");
                return;
            }

            _keyGuideGroup.Show();
        }

        private void OnDisable()
        {
            if (_keyGuideGroup == null)
            {
                Debug.LogWarning("'" + gameObject.name + "'의 KeyGuideGroup이 Null입니다.");
                return;
            }

            _keyGuideGroup.Hide();
        }
    }
}

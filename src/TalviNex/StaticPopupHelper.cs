/*
 * Opens a static popup from the inspector-set prefab, or from a given prefab, passing null as its
 * argument. A missing prefab only logs a warning.
 */
using UnityEngine;
using UObj = UnityEngine.Object;

namespace TalviNex
{
	/// <summary>
	/// 정적 팝업 헬퍼의 클래스.
	/// @MonoBehaviour를 상속받는다.
	/// </summary>
	public class StaticPopupHelper : MonoBehaviour
	{
		[SerializeField] private StaticPopup _popupPrefab;
		[SerializeField] private bool _hideOtherUIs = true;

        public void Show()
        {
            Show(_popupPrefab);
        }

        public void Show(StaticPopup popupPrefab)
        {
            if (popupPrefab != null)
            {
                // The _hideOtherUIs setting applies to either prefab.
                StaticPopup.Show(popupPrefab, _hideOtherUIs, null);
            }
            else
            {
                Debug.LogWarning($"'{gameObject.name}'의 {nameof(StaticPopupHelper)}에 팝업 프리팹이 입력되지 않았습니다.");
            }
        }
	}
}

/*
 * Opens a text-only popup with the inspector-set contents. The button raises _onButtonClicked. The
 * no-prefab Show overload is used when no prefab is set.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Localization;
using UObj = UnityEngine.Object;

namespace TalviNex
{
	/// <summary>
	/// 단순 텍스트 전용 팝업 헬퍼의 클래스.
	/// @MonoBehaviour를 상속받는다.
	/// </summary>
	public class TextOnlyPopupHelper : MonoBehaviour
	{
		[SerializeField] private bool _hideOtherUIs = true;
		[SerializeField] private TextOnlyPopup _popupPrefab;
		[SerializeField] private LocalizedString _contentsText;
		[SerializeField] private UnityEvent _onButtonClicked = new();

		public void Show()
		{
			// A missing prefab selects the overload that takes no prefab.
			if (_popupPrefab == null)
				TextOnlyPopup.Show(_hideOtherUIs, _contentsText, _onButtonClicked.Invoke);
			else
				TextOnlyPopup.Show(_popupPrefab, _hideOtherUIs, _contentsText, _onButtonClicked.Invoke);
		}
	}
}

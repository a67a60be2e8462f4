using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Localization;
using UObj = UnityEngine.Object;
using TalviNex.UI.Core.UVMP.Components.Context;

namespace TalviNex
{
	/// <summary>
	/// One Button Popup Helper의 클래스.
	/// @MonoBehaviour를 상속받는다.
	/// </summary>
	public class OneButtonPopupHelper : MonoBehaviour
	{
		[SerializeField] private bool _hideOtherUIs = true;
		/// <summary>
		/// Leave empty to use the default OneButtonPopup prefab.
		/// </summary>
		[SerializeField] private OneButtonPopup _popupPrefab;

		/// <summary>
		/// OneButtonPopupHelper에서 설정될 팝업 본문 텍스트
		/// </summary>
		[SerializeField] private LocalizedString _contentsText;

		/// <summary>
		///  버튼 텍스트 사용 여부
		/// </summary>
		[SerializeField] private bool _useCustomButtonText;

		/// <summary>
		/// One Button Popup Helper에서 설정될 팝업 버튼 텍스트
		/// </summary>
		[SerializeField] private LocalizedString _buttonText;
		[SerializeField] private UnityEvent _onButtonClicked = new();

		//OneButtonPopupHelper 팝업 표출(외부에서 해당 메서드 호출해야함)
		public void Show()
		{
			// When custom text is off, null is passed so the popup keeps its prefab button text;
			// no title is passed.
			if (_popupPrefab == null)
				OneButtonPopup.Show(_hideOtherUIs, _contentsText, _useCustomButtonText ? _buttonText : null, _onButtonClicked.Invoke);
			else
				OneButtonPopup.Show(_popupPrefab, _hideOtherUIs, _contentsText, _useCustomButtonText ? _buttonText : null, _onButtonClicked.Invoke);
		}
	}
}

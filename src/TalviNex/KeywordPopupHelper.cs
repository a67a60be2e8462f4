using UnityEngine;
using UnityEngine.Events;
using UObj = UnityEngine.Object;

namespace TalviNex
{
	/// <summary>
	/// 키워드 팝업 헬퍼의 클래스.
	/// @MonoBehaviour를 상속받는다.
	/// </summary>
	public class KeywordPopupHelper : MonoBehaviour
	{
		/// <summary>
		/// 키워드 팝업에서 사용할 키워드의 ID
		/// </summary>
		[SerializeField] private string _keywordID = string.Empty;
		/// <summary>
		/// Leave empty to use the default KeywordPopup prefab.
		/// </summary>
		[SerializeField] private KeywordPopup _popupPrefab;

		[SerializeField] private bool _hideOtherUIs = true;
		[SerializeField] private UnityEvent _onButtonClicked = new();

		public void Show()
		{
			// Passing the Invoke method lets inspector-set UnityEvent listeners run when the
			// popup's button is pressed.
			if (_popupPrefab == null)
				KeywordPopup.Show(_hideOtherUIs, _keywordID, _onButtonClicked.Invoke);
			else
				KeywordPopup.Show(_popupPrefab, _hideOtherUIs, _keywordID, _onButtonClicked.Invoke);
		}
	}
}

/*
 * Shows a keyword's localized name, description and icon, looked up by ID through KeywordManager,
 * with one button that closes it. Show hands the ID and callback to PopupFactory.Show as args[0]
 * and args[1], which is where Initialized reads them.
 */
using UnityEngine;
using UnityEngine.Localization.Components;
using UnityEngine.UI;

namespace TalviNex
{
    public class KeywordPopup : AnimatedPopup
    {
        [SerializeField] private LocalizeStringEvent _keywordName;
        [SerializeField] private LocalizeStringEvent _keywordDescription;
        [SerializeField] private Image _keywordIcon;
        [SerializeField] private SelectableUiElement _button;

        private static KeywordPopup _defaultPopupPrefab = null;
        [RuntimeInitializeOnLoadMethod]
        private static void LoadDefaultPrefab()
        {
            _defaultPopupPrefab = LoadDefaultPrefab<KeywordPopup>();
        }

        public override void Initialized(NavigationalUIStack navigationalUIStack, params object[] args)
        {
            base.Initialized(navigationalUIStack, args);

            // 인자 파싱
            string keywordID = args[0] as string;

            // 키워드 정보 불러오기
            KeywordData keywordData = GameplayIngredients.Manager.Get<KeywordManager>().GetKeywordData(keywordID);
                
            // If the ID is unknown, only a warning is logged and the prefab's own texts stay. The
            // button is still wired below, so the popup can be closed.
            if (keywordData == null)
            {
                Debug.LogWarning($"[팝업] '{keywordID}'를 가진 키워드가 없습니다.");
            }
            else
            {
                _keywordName.StringReference = keywordData.Name;
                _keywordDescription.StringReference = keywordData.Description;
                // The icon object is hidden when there is no sprite. SetNativeSize then sizes the
                // Image to the sprite's pixel size.
                _keywordIcon.gameObject.SetActive(keywordData.Icon != null);
                _keywordIcon.sprite = keywordData.Icon;
                _keywordIcon.SetNativeSize();
            }
            
            // The as-cast yields null when args[1] is not a UnityAction, for example when the
            // default null callback is passed.
            UnityEngine.Events.UnityAction buttonCallback = args[1] as UnityEngine.Events.UnityAction;
            _button.SubmitEvent.AddListener(() => CloseWithCallback(buttonCallback));
            _button.CancelEvent.AddListener(() => CloseWithCallback(buttonCallback));
        }

        /// <summary>
        /// The prefab is passed as given, with no fallback; the overload below supplies the default
        /// prefab.
        /// </summary>
        public static void Show(KeywordPopup popupPrefab, bool hideOtherUIs, string keywordID, UnityEngine.Events.UnityAction callback = null)
        {
	        PopupFactory.Show(popupPrefab, hideOtherUIs, keywordID, callback);
        }
        
        public static void Show(bool hideOtherUIs, string keywordID, UnityEngine.Events.UnityAction callback = null)
        {
            Show(_defaultPopupPrefab, hideOtherUIs, keywordID, callback);
        }
    }
}

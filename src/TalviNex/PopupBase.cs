/*
 * Base for popups that, when opened, remember which object the EventSystem had selected and which
 * input action map was active, then switch to the popup's own map; when closed, they restore both.
 * Close relies on the values stored by the preceding Open.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace TalviNex
{
    // 팝업 UI 구현을 위한 기본 클래스
    public abstract class PopupBase : UIPanel
    {
        #region Field

        private GameObject _lastSelectedGameObject; // 팝업이 켜지기 직전 EventSystem에 선택됐었던 게임오브젝트
        private string _lastActionMap;

        #endregion // Field

        #region Method

        // 팝업의 기본 프리팹 찾아 반환
        // 프리팹은 Resources/DefaultPopupPrefabs 폴더에 위치함
        protected static T LoadDefaultPrefab<T>(string prefabName = null) where T : PopupBase
        {
            var typeName = typeof(T).Name;
            // An explicit prefabName replaces the type name, so with no argument a type named X
            // loads DefaultPopupPrefabs/X.
            var prefab = Resources.Load<T>("DefaultPopupPrefabs/" + (prefabName ?? typeName));

            if (prefab == null)
            {
                Debug.LogWarning("[팝업] " + typeName + "의 기본 프리팹이 로드되지 않았습니다.");
            }

            return prefab;
        }

        protected virtual string _popupActionMap { get { return "UI"; } }

        public abstract void Initialized(NavigationalUIStack navigationalUIStack, params object[] args);

        // 팝업이 열림
        public override void Open()
        {
            // Read before base.Open, so Close restores the selection that existed before this
            // popup appeared.
            _lastSelectedGameObject = EventSystem.current.currentSelectedGameObject;

            base.Open();

            // The current map name is saved before switching, so Close can return to it.
            _lastActionMap = GameInputManager.PlayerInput.currentActionMap.name;
            GameInputManager.SwitchCurrentActionMapWithBinding(_popupActionMap, forceChange: false);
        }

        // 팝업이 닫힘
        public override void Close()
        {
            base.Close();

            EventSystem.current.SetSelectedGameObject(_lastSelectedGameObject);

            GameInputManager.SwitchCurrentActionMapWithBinding(_lastActionMap, forceChange: false);
        }

        // 팝업이 열려있는 동안 다른 UI들 가리기
        public virtual void HideOtherUI(bool hide)
        {
            // Only a child named Background is looked up; without one the call does nothing.
            var background = transform.Find("Background");

            if (background != null)
                background.gameObject.SetActive(hide);
        }

        #endregion // Method
    }
}

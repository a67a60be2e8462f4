/*
 * Tracks which registered navigation group holds focus, keyed by each group's string identifier.
 * MoveNavigationFocus takes focus from the old group and gives it to the new one. It then moves
 * the EventSystem selection to that group's last selection and raises
 * OnAfterMoveNavigationalFocus. Update forwards the frame delta only to the focused group. A group
 * must be added before it can be focused with callbacks or denoted as root.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;

namespace TalviNex
{
    public class NavigationalUIGroupHandler : INavigationalUiGroupHandler
    {
        public UnityEvent<IUiIdentifier, IUiIdentifier> OnAfterMoveNavigationalFocus { get; } =
            new UnityEvent<IUiIdentifier, IUiIdentifier>();

        private Dictionary<string, INavigationalUiGroup> _inventoryUiNavigationalGroups =
            new Dictionary<string, INavigationalUiGroup>();

        private IUiIdentifier _rootNavigationalUI;
        private IUiIdentifier _currentNavigationalUI;

        public void Update(float deltaTime)
        {
            if (_currentNavigationalUI != null && _inventoryUiNavigationalGroups.TryGetValue(_currentNavigationalUI.UiIdentifier, out var navigationalUI))
            {
                navigationalUI.UpdateNavigationalUiGroup(deltaTime);
            }
        }

        /// <summary>
        /// A second group whose identifier is already present is ignored, so the first registration
        /// stays.
        /// </summary>
        public void Add(INavigationalUiGroup navigationalUI)
        {
            if (_inventoryUiNavigationalGroups.ContainsKey(navigationalUI.UiIdentifier) == false)
            {
                _inventoryUiNavigationalGroups.Add(navigationalUI.UiIdentifier, navigationalUI);
            }
        }

        public void Remove(INavigationalUiGroup navigationalUI)
        {
            if (_inventoryUiNavigationalGroups.ContainsKey(navigationalUI.UiIdentifier))
            {
                _inventoryUiNavigationalGroups.Remove(navigationalUI.UiIdentifier);
            }
        }

        /// <summary>
        /// Only the registry is emptied; the root and current identifiers keep their values.
        /// </summary>
        public void Clear()
        {
            _inventoryUiNavigationalGroups.Clear();
        }

        public void DenoteRoot(IUiIdentifier uiIdentifier)
        {
            if (!IsRegistered(uiIdentifier))
            {
                throw new System.ApplicationException("INavigationalUiGroupHandler에 " + uiIdentifier.UiIdentifier + "(IUiIdentifier)가 등록되어있지 않아 Root로 설정할 수 없습니다.");
            }
            
            _rootNavigationalUI = uiIdentifier;
        }

        /// <summary>
        /// Needs DenoteRoot first, and throws if the root group was removed after being denoted.
        /// </summary>
        public INavigationalUiGroup GetRoot()
        {
            return _inventoryUiNavigationalGroups[_rootNavigationalUI.UiIdentifier];
        }

        public void MoveNavigationFocus(IUiIdentifier navigationalUiGroupUiIdentifier)
        {
            // The old group loses focus first, unless the same identifier is being refocused.
            if (TryGetNavigationalUI(_currentNavigationalUI, out var prevNavigationalUI) &&
                !(navigationalUiGroupUiIdentifier != null &&
                  _currentNavigationalUI.UiIdentifier.Equals(navigationalUiGroupUiIdentifier.UiIdentifier)))
            {
                prevNavigationalUI.OnLooseNavigationFocus();
            }

            // A null or empty target clears focus and the EventSystem selection without raising
            // OnAfterMoveNavigationalFocus.
            if (navigationalUiGroupUiIdentifier == null || string.IsNullOrEmpty(navigationalUiGroupUiIdentifier.UiIdentifier))
            {
                _currentNavigationalUI = null;
                ForceUpdateEventSystemSelection(null);
                return;
            }

            // Moving to the identifier already in focus skips the acquire call and the event. For
            // example, with A in focus, moving to B calls A's lose, then B's acquire, then the
            // event with (A, B).
            if (_currentNavigationalUI == null || 
                !_currentNavigationalUI.UiIdentifier.Equals(navigationalUiGroupUiIdentifier.UiIdentifier))
            {
                if (TryGetNavigationalUI(navigationalUiGroupUiIdentifier, out var nextNavigationalUI))
                {
                    nextNavigationalUI.OnAcquireNavigationFocus();
                    // A group with no LastSelection clears the selection to null.
                    ForceUpdateEventSystemSelection(nextNavigationalUI.LastSelection?.gameObject);
                }
                // Raised even when the target is not registered; in that case no group acquires
                // focus, but the identifier is still stored as current.
                AfterMoveNavigationalFocus(_currentNavigationalUI, navigationalUiGroupUiIdentifier);
            }
            _currentNavigationalUI = navigationalUiGroupUiIdentifier;
        }

        private void AfterMoveNavigationalFocus(IUiIdentifier from, IUiIdentifier to)
        {
            OnAfterMoveNavigationalFocus?.Invoke(from, to);
        }

        /// <summary>
        /// Returns false for a null identifier, an empty identifier string or one never registered,
        /// so callers skip the group instead of hitting a lookup exception.
        /// </summary>
        private bool TryGetNavigationalUI(IUiIdentifier identifier, out INavigationalUiGroup navigationalUI)
        {
            navigationalUI = null;
            if (identifier == null)
            {
                return false;
            }

            if (string.IsNullOrEmpty(identifier.UiIdentifier))
            {
                return false;
            }
            
            if (!IsRegistered(identifier))
            {
                return false;
            }

            navigationalUI = _inventoryUiNavigationalGroups[identifier.UiIdentifier];
            return true;
        }

        private bool IsRootUI(IUiIdentifier identifier)
        {
            return _rootNavigationalUI.UiIdentifier.Equals(identifier.UiIdentifier);
        }

        private bool IsRegistered(IUiIdentifier identifier)
        {
            return _inventoryUiNavigationalGroups.ContainsKey(identifier.UiIdentifier);
        }

        /// <summary>
        /// Relies on EventSystem.current being present in the scene, and logs every change of
        /// selection.
        /// </summary>
        private void ForceUpdateEventSystemSelection(GameObject gameObject)
        {
            EventSystem.current.SetSelectedGameObject(gameObject);
            Debug.Log("Navigate To : " + (gameObject?.name ?? "NULL"));
        }
    }
}

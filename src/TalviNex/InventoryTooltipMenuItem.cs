/*
 * One tooltip menu entry. It owns a selectable UI element and its view, and keeps a replaceable
 * command that runs on submit. Submit callbacks added later are wrapped in a disabled check, which
 * posts a notification instead of running them. Initialize must run before binding, since it
 * creates the commands and resets the element's listeners.
 */
using Opsive.UltimateInventorySystem.Core;
using Opsive.UltimateInventorySystem.Core.DataStructures;
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
namespace TalviNex
{
    [RequireComponent(typeof(InventoryTooltipMenuItemView), typeof(SelectableUiElement))]
    public class InventoryTooltipMenuItem : MonoBehaviour
    {
        [Header("어떤 메뉴 아이템인 지 선택해야합니다. 중복 선택을 하면 안됩니다.")]
        [SerializeField]
        private InventoryTooltipMenuItems.TooltipMenuItemType _menuItemType;
        [Header("툴팁에 표시될 메뉴 아이템의 이름")]
        [SerializeField]
        private string _menuItemName;
        [SerializeField]
        private InventoryTooltipMenuItemView _menuItemView;
        [SerializeField]
        private SelectableUiElement _uiElement;

        private ReplaceableTooltipCommand _replaceableCommand;
        private GenericTooltipCommand _reusableCommand;


        internal InventoryTooltipMenuItems.TooltipMenuItemType GetMenuItemType() => _menuItemType;

        /// <summary>
        /// Settable from outside but read only here: it gates submit callbacks and sets the text
        /// color on the next SetVisibility.
        /// </summary>
        public bool IsDisabled { private get; set; }
        public string DisableNotifyMessage { private get; set; }

        private bool _isInitialized = false;

        /// <summary>
        /// Unity editor callback that fills in missing references from this object and shows the
        /// configured name.
        /// </summary>
        private void Reset()
        {
            if (_menuItemView == null) _menuItemView = GetComponent<InventoryTooltipMenuItemView>();
            if (_uiElement == null) _uiElement = GetComponent<SelectableUiElement>();
            _menuItemView.SetMenuItemName(_menuItemName);
        }

        public void Initialize(bool overwrite)
        {
            // Without overwrite, a second call is a no-op; with overwrite, the existing commands
            // are kept and the inner one's action is cleared.
            if (_isInitialized && overwrite == false) return;

            if (_isInitialized == false)
            {
                _reusableCommand = new GenericTooltipCommand(null);
                _replaceableCommand = new ReplaceableTooltipCommand(_reusableCommand);
            }
            else
            {
                _reusableCommand.Reset(null);
            }

            _menuItemView.SetMenuItemName(_menuItemName);
            _uiElement.SubmitEvent.RemoveAllListeners();
            // The command listener is re-added first, so it runs before any callback bound later.
            _uiElement.SubmitEvent.AddListener(ExecuteCommand);
            _uiElement.SelectEvent.RemoveAllListeners();

            _isInitialized = true;
        }

        public void ResetSubmitBindings()
        {
            _uiElement.SubmitEvent.RemoveAllListeners();
            _uiElement.SubmitEvent.AddListener(ExecuteCommand);
        }

        public void ResetSelectBindings()
        {
            _uiElement.SelectEvent.RemoveAllListeners();
        }

        public void BindOnSubmit(UnityAction<InventoryTooltipMenuItem> onSubmit)
        {
            _uiElement.SubmitEvent.AddListener(() =>
            {
                // Checked at submit time, not bind time; the command listener from Initialize is
                // not behind this check.
                if (IsDisabled)
                {
                    NotificationCenter.Notify<SystemMessageFormat>(NotificationPath.SystemMessage, Priority.High,
                        new SystemMessageFormat(DisableNotifyMessage));
                    return;
                }
                onSubmit?.Invoke(this);
            });
        }

        public void BindOnSelect(UnityAction<InventoryTooltipMenuItem> onSelect)
        {
            _uiElement.SelectEvent.AddListener(() => onSelect.Invoke(this));
        }

        public void SetVisibility(bool visibility)
        {
            // Text color is refreshed from IsDisabled here, and interactable follows visibility so
            // hidden entries cannot be selected.
            _menuItemView.SetEnable(IsDisabled);
            _menuItemView.SetVisibility(visibility);
            _uiElement.interactable = visibility;
        }

        public void SetCursorVisibility(bool visible)
        {
            _menuItemView.SetCursorVisibility(visible);
        }

        public Selectable GetOwnSelectable() => _uiElement;

        internal void ExecuteCommand() => _replaceableCommand.Execute();
        /// <summary>
        /// Replaces the action of the inner command created in Initialize, so Initialize must have
        /// run.
        /// </summary>
        public void SetCommand(Action command) => _reusableCommand.Reset(command);
    }
}

/*
 * Shows one key binding group as a cell of a scrolling list. The parent presenter drives it:
 * content updates call back into the parent with this cell, and UpdateFromModel then paints the
 * group's name, a style chosen by whether the group is common, and a pending indicator. Selecting
 * the cell reports its DataIndex to the parent. Position updates toggle the cursor by comparing
 * that index with the parent's selected index.
 */
using NaughtyAttributes;
using TalviNex.Core.ContentDatabase;
using TalviNex.Core.ContentDatabase.Localization;
using TalviNex.Input.KeyBinding;
using TalviNex.UI.Core.UVMP.Components.Context;
using TalviNex.UI.Core.UVMP.Components.FancyScrollView;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace TalviNex.UI.InputSettings.ViewModels {
    public class KeyBindingGroupListItemUIViewModel : FancyScrollItemUIViewModel<IKeyBindingGroupListPresenter>, IKeyBindingGroupListItemPresenter
    {
        #region Consts
        /// <summary>
        /// Inspector foldout label that groups the two style fields.
        /// </summary>
        private const string FOLDOUT_STYLE = "스타일";
        #endregion

        #region Types
        [System.Serializable]
        private sealed class ItemStyle
        {
            [Label("이름 라벨 컬러")]
            [AllowNesting]
            [SerializeField] private Color _nameLabelColor;
            [Label("이름 배경 컬러")]
            [AllowNesting]
            [SerializeField] private Color _nameBackgroundColor;
                 
            public Color NameLabelColor => _nameLabelColor;
            public Color NameBackgroundColor => _nameBackgroundColor;
        }
        #endregion
        
        #region Properties
        /// <summary>
        /// Stays at -1 until assigned. Both OnSelect and the cursor check depend on it.
        /// </summary>
        public int DataIndex { get; set; } = -1;
        #endregion

        #region Fields
        [Foldout(FOLDOUT_STYLE)]
        [Label("기본 그룹 스타일")]
        [SerializeField]
        private ItemStyle _defaultGroupStyle;
        [Foldout(FOLDOUT_STYLE)]
        [Label("공통 그룹 스타일")]
        [SerializeField]
        private ItemStyle _commonGroupStyle;
        [SerializeField]
        private TextMeshProUGUI _nameLabelView;
        [SerializeField]
        private Image _nameBackgroundView;
        [SerializeField]
        private Image _pendingIndicatorView;
        [SerializeField]
        private Image _cursorView;

        private KeyBindingGroup _keyBindingGroup;
        #endregion

        #region FancyScrollItemUIViewModel Overrides
        protected override void OnUpdateContent()
        {
            // The cell holds no data of its own; the parent receives this cell and decides what it
            // shows.
            ParentPresenter.OnCellUpdate( this );
        }

        protected override void OnSelect()
        {
            ParentPresenter.UpdateSetters( DataIndex );
        }

        /// <summary>
        /// Nothing to release, since UpdateFromModel overwrites the label, the colors and the
        /// indicator each time.
        /// </summary>
        public override void ClearContent()
        {
        }

        protected override void OnUpdatePosition(float position)
        {
            // Re-evaluated on every position update, so the cursor follows selection as cells
            // scroll and are reused.
            _cursorView.gameObject.SetActive(DataIndex == ParentPresenter.SelectedIndex);
        }
        #endregion

        #region KeyBindingGroupListFancyCell Overrides
        public void UpdateFromModel(KeyBindingGroup keyBindingGroup)
        {
            UpdateName(keyBindingGroup);

            ItemStyle style = keyBindingGroup.IsCommon
                ? _commonGroupStyle
                : _defaultGroupStyle;
            ApplyStyle(style);
            // Turned on by either a pending rebind or a load conflict candidate. This is separate
            // from the " *" name marker.
            _pendingIndicatorView.enabled = IsPendingRebind( keyBindingGroup );
        }
        #endregion

        #region Feature Methods

        private void UpdateName( KeyBindingGroup keyBindingGroup ) {
            // The text is reassigned first so that the " *" suffix never accumulates across
            // updates.
            _nameLabelView.text = keyBindingGroup.DisplayName.GetLocalizedStringSafe();

            // Only Rebind entries count. Example: a group whose single Rebind entry has an
            // override change shows "Name *".
            if ( keyBindingGroup.KeyBindingInfos.Where(x => x.Type == KeyBindingInfo.InfoType.Rebind)
                                                .Any(x => InputSettingsSetter.HasOverrideChange(x.InputControlInfo.ID)) ) {
                _nameLabelView.text += " *";
            }
        }

        private void ApplyStyle(ItemStyle style)
        {
            _nameLabelView.color = style.NameLabelColor;
            _nameBackgroundView.color = style.NameBackgroundColor;
        }

        private static bool IsPendingRebind( KeyBindingGroup keyBindingGroup ) {
            foreach ( var keyBindingInfo in keyBindingGroup.KeyBindingInfos ) {
                var controlInfo = keyBindingInfo.InputControlInfo;
                // Entries without control info, where the Unity object converts to false, or that
                // are not of Rebind type are skipped.
                if ( !controlInfo || keyBindingInfo.Type != KeyBindingInfo.InfoType.Rebind )
                    continue;

                // Returns on the first matching entry. An empty group gives false.
                if ( InputSettingsSetter.IsPendingRebind( controlInfo.ID ) ||
                     InputSettingsSetter.IsLoadConflictCandidate( controlInfo.ID ) ) {
                    return true;
                }
            }

            return false;
        }
        #endregion
    }
}

/*
 * Shows one save in the save list using the SaveSlotData passed to Setup, which must run first
 * because every other member reads that data. Submitting the slot loads the save unless its
 * metadata is unavailable or its version has expired. Deleting removes the save file and its
 * metadata file, then hands the slot to the refresh callback.
 */
using System;
using System.IO;
using GameplayIngredients;
using TalviNex.Save;
using TMPro;
using UnityEngine;
using UnityEngine.Events;

namespace TalviNex
{
    /// <summary>
    /// One save in the save list: shows what its metadata tells, loads the save on submit, and can
    /// delete it (the panel then puts the next save in its place).
    /// </summary>
    public class SaveFileSlot : MonoBehaviour
    {
        [SerializeField] private SelectableUiElement _selectable;
        [SerializeField] private TextMeshProUGUI _inGameTimeText;
        [SerializeField] private TextMeshProUGUI _questTitleText;
        [SerializeField] private TextMeshProUGUI _systemTimeText;
        [SerializeField] private TextMeshProUGUI _versionText;
        [SerializeField] private GameObject _unavailableMark;
        [SerializeField] private GameObject _latestMark;

        private SaveSlotData _data;
        private Action<RectTransform> _selectCallback;
        private Action<SaveFileSlot> _refreshCallback;

        public string SaveFilePath => _data.SaveFilePath;

        public void Setup(SaveSlotData data, Action<RectTransform> selectCallback, UnityAction cancelCallback, Action<SaveFileSlot> refreshCallback)
        {
            _data = data;
            _selectCallback = selectCallback;
            _refreshCallback = refreshCallback;

            // The submit and cancel listeners are cleared before new ones are added, so a slot
            // that is set up again responds only with its new save and cancel action.
            if (_selectable)
            {
                _selectable.SelectEvent.AddListener(OnSelect);
                _selectable.SubmitEvent.RemoveAllListeners();
                _selectable.SubmitEvent.AddListener(LoadSaveFile);
                _selectable.CancelEvent.RemoveAllListeners();
                _selectable.CancelEvent.AddListener(cancelCallback);
            }

            // When the metadata is unavailable, the texts are left blank and the metadata fields
            // are not read at all.
            if (_unavailableMark) _unavailableMark.SetActive(data.IsMetadataUnavailable);
            // Every slot starts without the latest mark; SetSlotAsLatest turns it on for one slot
            // afterwards.
            if (_latestMark) _latestMark.SetActive(false);
            SetText(_inGameTimeText, data.IsMetadataUnavailable ? string.Empty : data.InGameTime.ToStringWithPadding());
            SetText(_questTitleText, data.IsMetadataUnavailable ? string.Empty : data.QuestData.Title);
            SetText(_systemTimeText, data.IsMetadataUnavailable ? string.Empty : data.SystemTime.ToString("yyyy-MM-dd HH:mm"));
            SetText(_versionText, data.IsMetadataUnavailable ? string.Empty : data.Version);
        }

        /// <summary>
        /// Marks the slot as the newest save.
        /// </summary>
        public void SetSlotAsLatest()
        {
            if (_latestMark) _latestMark.SetActive(true);
        }

        /// <summary>
        /// A save whose metadata could not be read, or that is expired (as Continue checks it), is not loaded;
        /// an expired one shows the save list's expired save popup, as Continue does.
        /// </summary>
        public void LoadSaveFile()
        {
            if (_data.IsMetadataUnavailable)
            {
                Debug.LogWarning($"[SaveFileSlot] {_data.SaveFilePath} can't be loaded: its metadata is unavailable.");
                return;
            }
            // A throwaway SaveMetadata holding only the version reuses its expiry rule: a version
            // that can't be parsed, is unknown, or is below SaveMigration.MinimumVersion counts as
            // expired.
            if (new Save.Metadata.SaveMetadata { Version = _data.Version }.IsExpiredVersion())
            {
                Debug.LogWarning($"[SaveFileSlot] {_data.SaveFilePath} can't be loaded: version {_data.Version} is expired.");
                // The popup belongs to the enclosing save list; a slot outside a list, or in a
                // list without the popup, only logs the warning.
                var list = GetComponentInParent<SaveFileLoadUIController>();
                if (list && list.SaveFileExpiredPopup) list.SaveFileExpiredPopup.Show();
                return;
            }

            // Player input stays off while the save loads; ActivatePlayerInput is passed as the
            // loader's callback so it is turned back on afterwards.
            GameInputManager.DeactivatePlayerInput();
            Manager.Get<SavedGameLoader>().LoadGame(out _, new SavedDataSource(_data.SaveFilePath), GameInputManager.ActivatePlayerInput);
        }

        public void DeleteSaveFile()
        {
            // The metadata file kept beside the save is deleted with it, and the refresh callback
            // then lets the panel fill this slot's place.
            File.Delete(_data.SaveFilePath);
            File.Delete(FileCacheSaver.GetMetadataPath(_data.SaveFilePath));
            _refreshCallback?.Invoke(this);
        }

        public void OnSelect()
        {
            _selectCallback?.Invoke(transform as RectTransform);
        }

        private static void SetText(TextMeshProUGUI text, string value)
        {
            if (text) text.text = value;
        }
    }
}

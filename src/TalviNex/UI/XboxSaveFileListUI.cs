/*
 * Builds and tears down a scrollable list of save-file slots, one for each file the save getter
 * returns. Open switches input to the UI action map, spawns the slots, configures navigation,
 * selects the first slot and pushes the list onto its navigation stack; Close undoes this. Each
 * slot gets EnsureVisible as its select callback and Close as its cancel callback, so selecting a
 * slot scrolls it into view and cancelling closes the list.
 */
using System;
using TalviNex.Save.Utility;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace TalviNex.UI
{
  public partial class XboxSaveFileListUI : MonoBehaviour, INavigationalUiGroup, IUiIdentifier, IRetractableUI
  {
    public string UiIdentifier => "XboxSaveFileList UI";
    public Selectable FirstSelection => _autoConfigure.FirstSelection;
    public Selectable LastSelection => FirstSelection;
    public bool IsOpened { get; private set; }
    [SerializeField] private NavigationAutoConfigure _autoConfigure;

    [SerializeField] private Object _saveSlotPrefab;
    [SerializeField] private GameObject _content;
    [SerializeField] private ScrollRectEnsureVisible _ensure;

    private void Start()
    {
      _uiStack.Register(this);
      _uiStack.DenoteRoot(this);
    }
  }

  public partial class XboxSaveFileListUI : MonoBehaviour, INavigationalUiGroup
  {
    public void Open()
    {
      if (IsOpened) return;
      IsOpened = true;
      // Close restores the previous map, and the IsOpened guards keep the two calls paired.
      GameInputManager.SwitchCurrentActionMapWithBinding("UI", true);
      gameObject.SetActive(true);
      SetUpSaveSlots();
      // Runs after the slots are spawned, so FirstSelection and navigation include the new slots.
      _autoConfigure.AutoConfigure();
      FirstSelection.Select();
      _uiStack.Open(this);
      EnsureVisible(FirstSelection.transform);
    }

    public void Close()
    {
      if (!IsOpened) return;
      IsOpened = false;

      // Slots are destroyed so that the next Open rebuilds the list from the current save files.
      var xboxSaveSlots = _content.GetComponentsInChildren<XboxSaveFileSlot>();

      for (var i = 0; i < _content.transform.childCount; i++)
      {
        Destroy(xboxSaveSlots[i].gameObject);
      }

      GameInputManager.SwitchCurrentActionMapToPreviousActionMapInContainer();
      _uiStack.Close(this);
      gameObject.SetActive(false);
    }

    private void SetUpSaveSlots()
    {
      var saveFiles = SaveFileGetter.GetAllSaveFiles();
      for (var i = 0; i < saveFiles.Count; i++)
      {
        // Appends the index to the clone's name, so the third clone's name ends in 2.
        Instantiate(_saveSlotPrefab, _content.transform).name += i;
      }

      var fileSlots = _content.GetComponentsInChildren<XboxSaveFileSlot>();

      for (var i = 0; i < fileSlots.Length; i++)
      {
        // Slot i is paired with the i-th save file, in child order.
        var path = saveFiles[i];

        fileSlots[i].SetUp(path, EnsureVisible, Close);
        fileSlots[i].transform.SetParent(_content.transform, false);
      }
    }

    public void EnsureVisible(Transform transform)
    {
      _ensure.CenterOnItem(transform as RectTransform);
    }

    public void UpdateNavigationalUiGroup(float deltaTime)
    {
    }

    public void OnAcquireNavigationFocus()
    {
    }

    public void OnLooseNavigationFocus()
    {
    }
  }

  public partial class XboxSaveFileListUI
  {
    private readonly NavigationalUIStack _uiStack = new NavigationalUIStack();
  }
}

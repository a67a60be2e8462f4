/*
 * Shows one save file as a selectable slot that is yellow when idle, green when selected, and
 * loads its file when chosen.
 */
using System;
using System.Linq;
using GameplayIngredients;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;

namespace TalviNex.UI
{
  public class XboxSaveFileSlot : MonoBehaviour
  {
    public TextMeshProUGUI Label => _label;
    [SerializeField] private TextMeshProUGUI _label;
    [SerializeField] private SelectableUiElement _selectable;
    [SerializeField] private Image _image;
    private string _path;

    public event Action<RectTransform> OnSelected;


    public void SetUp(string filePath, Action<RectTransform> onSelectCallback, UnityAction closeCallback)
    {
      _image.color = Color.yellow;
      _path = filePath;
      // The label is the text after the last '/', so "saves/a.sav" becomes "a.sav".
      _label.text = filePath.Split('/').Last();
      // Handlers pile up across SetUp calls, while the cancel listener is replaced each time.
      OnSelected += onSelectCallback;
      _selectable.CancelEvent.RemoveAllListeners();
      _selectable.CancelEvent.AddListener(closeCallback);
    }

    public void LoadSaveFile()
    {
      // Fires the cancel callback first, which in the list UI closes the list before the game
      // loads.
      _selectable.CancelEvent.Invoke();
      GameplayIngredients.Manager.Get<SavedGameLoader>().LoadGame(out _, new SavedDataSource(_path), null);
    }

    public void OnSelect()
    {
      _image.color = Color.green;
      OnSelected?.Invoke(transform as RectTransform);
    }

    public void OnDeselect()
    {
      _image.color = Color.yellow;
    }
  }
}

/*
 * Inspector-configured holder for a save-file list UI reference and an enable flag.
 */
using UnityEngine;

namespace TalviNex
{
  using UI;

  public class SaveFileUIOpenTrigger : MonoBehaviour
  {
    [SerializeField] private XboxSaveFileListUI _saveFileUI;
    [SerializeField] private bool _enableUI;
  }
}

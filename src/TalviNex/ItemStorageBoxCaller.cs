/*
 * Opens a storage box through the registry, found by a typed ID string or by reading the ID of an
 * assigned box, and fires its own open and close events.
 */
using NaughtyAttributes;
using UnityEngine;
using UnityEngine.Events;

namespace TalviNex
{
     public class ItemStorageBoxCaller : MonoBehaviour
     {
          [SerializeField] private bool _useStorageIdString = true;
          [SerializeField][ShowIf("_useStorageIdString")] private string _storageID = string.Empty;
          [SerializeField][HideIf("_useStorageIdString")] private ItemStorageBox _storage = null;
          [SerializeField] protected UnityEvent _onOpen = new();
          [SerializeField] protected UnityEvent _onClose = new();
          [SerializeField] protected string _openUIName = nameof(ItemStorageBox);
          public UnityEvent OnOpen => _onOpen;
          public UnityEvent OnClose => _onClose;
          /// <summary>
          /// With the string option off, the ID comes from the assigned box reference.
          /// </summary>
          public string StorageID => !_useStorageIdString ? _storage.StorageID : _storageID;
          public virtual void Open()
          {
               if (!ItemStorageBoxCache.TryGetValue(StorageID, out var storage))
                    return;
               // The lookup warns and opening stops if no box is registered under the ID.
               storage.Open(_onClose.Invoke, _openUIName);
               _onOpen.Invoke();
          }
     }
}

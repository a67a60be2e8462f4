using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.ResourceManagement.AsyncOperations;

namespace TalviNex.Core.Addressable
{
    /// <summary>
    /// Loads assets of one kind by address when first asked for, keeps them, and lets them all go
    /// at once (e.g. when a level with many of them is left).
    /// </summary>
    public class AddressableLoader<T> where T : Object
    {
        private readonly string _name;
        private readonly Dictionary<string, AsyncOperationHandle<T>> _handles = new Dictionary<string, AsyncOperationHandle<T>>();

        public AddressableLoader(string name)
        {
            _name = name;
        }

        /// <summary>
        /// Null for an empty address or one that loads nothing.
        /// </summary>
        public T Fetch(string address)
        {
            if (string.IsNullOrEmpty(address))
            {
                return null;
            }

            if (!_handles.TryGetValue(address, out var handle))
            {
                handle = Addressables.LoadAssetAsync<T>(address);
                _handles.Add(address, handle);
            }

            var asset = handle.WaitForCompletion();
            if (!asset)
            {
                Debug.LogWarning($"[{_name}] Nothing is loaded from '{address}'.");
            }

            return asset;
        }

        public void ReleaseAllCaches()
        {
            foreach (var handle in _handles.Values)
            {
                Addressables.Release(handle);
            }

            _handles.Clear();
        }
    }
}

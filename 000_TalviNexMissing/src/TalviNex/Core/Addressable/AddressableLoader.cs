using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.ResourceManagement.AsyncOperations;

namespace TalviNex.Core.Addressable
{
    /// <summary>
    /// Loads assets of one type by their Addressables address, once each, and keeps them until the caches are released.
    /// </summary>
    public class AddressableLoader<T> where T : Object
    {
        private readonly string _name;
        private readonly Dictionary<string, AsyncOperationHandle<T>> _caches = new();

        public AddressableLoader(string name) => _name = name;

        public T Fetch(string address)
        {
            if (string.IsNullOrEmpty(address))
                return null;

            if (!_caches.TryGetValue(address, out var handle))
            {
                handle = Addressables.LoadAssetAsync<T>(address);
                handle.WaitForCompletion();
                if (handle.Status != AsyncOperationStatus.Succeeded)
                {
                    Debug.LogError($"[{_name}] '{address}' 주소의 리소스를 불러오지 못했습니다.");
                    Addressables.Release(handle);
                    return null;
                }

                _caches[address] = handle;
            }

            return handle.Result;
        }

        public void ReleaseAllCaches()
        {
            foreach (var handle in _caches.Values)
                Addressables.Release(handle);
            _caches.Clear();
        }
    }
}

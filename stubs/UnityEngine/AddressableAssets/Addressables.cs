// Stand-in for UnityEngine.AddressableAssets.Addressables (Unity Addressables): loads from an in-memory registry (address + labels) the player fills with Register. Also holds InvalidKeyException, MergeMode, IKeyEvaluator, IResourceLocator.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.ResourceManagement.AsyncOperations;
using UnityEngine.ResourceManagement.ResourceLocations;

namespace UnityEngine.AddressableAssets
{
    public class InvalidKeyException : Exception
    {
        public object Key { get; }
        public InvalidKeyException(object key, Type type) : base($"No Location found for Key={key} Type={type?.Name}") { Key = key; }
    }

    public enum MergeMode { None = 0, UseFirst = 0, Union = 1, Intersection = 2 }

    /// <summary>
    /// Every call here completes before it returns, unlike Unity's Addressables, where a handle may
    /// still be running. Assets come only from Register, which Unity's API does not have.
    /// </summary>
    public static class Addressables
    {
        sealed class Entry : IResourceLocation
        {
            public string Address; public object Asset; public string[] Labels;
            public string InternalId => Address; public string PrimaryKey => Address; public Type ResourceType => Asset.GetType();
        }
        static readonly List<Entry> s_Entries = new List<Entry>();

        public static void Register(string address, object asset, params string[] labels) => s_Entries.Add(new Entry { Address = address, Asset = asset, Labels = labels ?? Array.Empty<string>() });
        public static void Clear() => s_Entries.Clear();

        static string KeyOf(object key) => key is IKeyEvaluator k ? k.RuntimeKey?.ToString() : key?.ToString();
        static bool Match(object asset, Type type, out object result)
        {
            result = null;
            if (asset is Object o && !Object.IsAlive(o)) return false;
            if (type == null || type.IsInstanceOfType(asset)) { result = asset; return true; }
            if (asset is GameObject go && (typeof(Component).IsAssignableFrom(type) || type.IsInterface)) { result = go.GetComponent(type); return result != null; }
            return false;
        }
        static IEnumerable<(Entry e, object asset)> Find(object key, Type type)
        {
            var k = KeyOf(key);
            foreach (var e in s_Entries.ToArray())
                if ((e.Address == k || e.Labels.Contains(k)) && Match(e.Asset, type, out var r)) yield return (e, r);
        }
        static AsyncOperationHandle<T> Done<T>(object result, Exception error)
        {
            var op = new AddressableOperation();
            if (error != null) Debug.LogError(error.Message);
            op.Finish(result, error);
            return new AsyncOperationHandle<T>(op);
        }

        /// <summary>
        /// This succeeds with a null Result instead of a resource locator.
        /// </summary>
        public static AsyncOperationHandle<IResourceLocator> InitializeAsync() => Done<IResourceLocator>(null, null);
        public static AsyncOperationHandle<TObject> LoadAssetAsync<TObject>(object key)
        {
            var hit = Find(key, typeof(TObject)).FirstOrDefault();
            return hit.e == null ? Done<TObject>(null, new InvalidKeyException(KeyOf(key), typeof(TObject))) : Done<TObject>(hit.asset, null);
        }
        public static AsyncOperationHandle<TObject> LoadAssetAsync<TObject>(IResourceLocation location) => LoadAssetAsync<TObject>(location.PrimaryKey);
        public static AsyncOperationHandle<IList<TObject>> LoadAssetsAsync<TObject>(object key, Action<TObject> callback) => LoadAssetsAsync(new[] { key }, callback, MergeMode.Union);
        /// <summary>
        /// Every overload here ignores releaseDependenciesOnFailure.
        /// </summary>
        public static AsyncOperationHandle<IList<TObject>> LoadAssetsAsync<TObject>(object key, Action<TObject> callback, bool releaseDependenciesOnFailure) => LoadAssetsAsync(key, callback);
        public static AsyncOperationHandle<IList<TObject>> LoadAssetsAsync<TObject>(IEnumerable keys, Action<TObject> callback, MergeMode mode, bool releaseDependenciesOnFailure = true)
        {
            List<TObject> result = null;
            foreach (var key in keys)
            {
                var found = Find(key, typeof(TObject)).Select(x => (TObject)x.asset).ToList();
                result = result == null || mode == MergeMode.UseFirst && result.Count == 0 ? found
                    : mode == MergeMode.Intersection ? result.Intersect(found).ToList() : result.Union(found).ToList();
            }
            result ??= new List<TObject>();
            if (result.Count == 0) return Done<IList<TObject>>(null, new InvalidKeyException(string.Join(", ", keys.Cast<object>().Select(KeyOf)), typeof(TObject)));
            if (callback != null) foreach (var r in result) callback(r);
            return Done<IList<TObject>>(result, null);
        }
        public static AsyncOperationHandle<IList<TObject>> LoadAssetsAsync<TObject>(IList<IResourceLocation> locations, Action<TObject> callback) => LoadAssetsAsync(locations.Select(l => l.PrimaryKey), callback, MergeMode.Union);
        public static AsyncOperationHandle<IList<IResourceLocation>> LoadResourceLocationsAsync(object key, Type type = null) =>
            Done<IList<IResourceLocation>>(Find(key, type).Select(x => (IResourceLocation)x.e).ToList(), null);
        public static AsyncOperationHandle<GameObject> InstantiateAsync(object key, Transform parent = null, bool instantiateInWorldSpace = false, bool trackHandle = true)
        {
            var h = LoadAssetAsync<GameObject>(key);
            return h.Status != AsyncOperationStatus.Succeeded ? h : Done<GameObject>(Object.Instantiate(h.Result, parent, instantiateInWorldSpace), null);
        }
        public static AsyncOperationHandle<GameObject> InstantiateAsync(object key, Vector3 position, Quaternion rotation, Transform parent = null, bool trackHandle = true)
        {
            var h = LoadAssetAsync<GameObject>(key);
            return h.Status != AsyncOperationStatus.Succeeded ? h : Done<GameObject>(Object.Instantiate(h.Result, position, rotation, parent), null);
        }
        /// <summary>
        /// This destroys any non-null GameObject and returns true. Unity releases only instances
        /// that Addressables created and returns false for others.
        /// </summary>
        public static bool ReleaseInstance(GameObject instance) { if (instance == null) return false; Object.Destroy(instance); return true; }
        /// <summary>
        /// This does nothing here, unlike Unity, which releases the loaded asset's reference.
        /// </summary>
        public static void Release<TObject>(TObject obj) { }
        /// <summary>
        /// This only marks the operation released; nothing is unloaded.
        /// </summary>
        public static void Release<TObject>(AsyncOperationHandle<TObject> handle) { if (handle.m_Op != null) handle.m_Op.Released = true; }
        public static void Release(AsyncOperationHandle handle) { if (handle.m_Op != null) handle.m_Op.Released = true; }
    }

    public interface IKeyEvaluator
    {
        object RuntimeKey { get; }
        bool RuntimeKeyIsValid();
    }
    public interface IResourceLocator
    {
        string LocatorId { get; }
    }
}

// Stand-in for ES3File (Easy Save 3, global namespace): a save file held in memory as keyed JSON values, synced to disk on demand.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ES3Internal;
using Newtonsoft.Json.Linq;

public class ES3File
{
    static readonly Dictionary<string, ES3File> cache = new Dictionary<string, ES3File>();

    public ES3Settings settings;
    JObject root = new JObject();

    public ES3File(ES3Settings settings) : this(settings, true) { }

    public ES3File(ES3Settings settings, bool syncWithFile)
    {
        this.settings = settings ?? new ES3Settings();
        if (syncWithFile) root = ReadDisk(this.settings);
    }

    /// <summary>
    /// Every location but Cache, PlayerPrefs included, is read from and written to the file at
    /// FullPath in this stub, whereas Easy Save 3 keeps PlayerPrefs locations in Unity's
    /// PlayerPrefs.
    /// </summary>
    internal static ES3File Open(ES3Settings settings)
    {
        if (settings.location != ES3.Location.Cache) return new ES3File(settings, true);
        if (!cache.TryGetValue(settings.FullPath, out var file))
            cache[settings.FullPath] = file = new ES3File(settings, false);
        return file;
    }

    internal void CommitIfFile()
    {
        if (settings.location != ES3.Location.Cache) WriteDisk(settings, root);
    }

    internal static bool IsCached(ES3Settings settings) => cache.ContainsKey(settings.FullPath);
    internal static void RemoveCached(ES3Settings settings) => cache.Remove(settings.FullPath);

    internal static void CacheFromDisk(ES3Settings settings)
    {
        var s = new ES3Settings(null, settings) { location = ES3.Location.Cache };
        cache[s.FullPath] = new ES3File(s, true);
    }

    internal static void StoreToDisk(ES3Settings settings)
    {
        if (cache.TryGetValue(settings.FullPath, out var file)) WriteDisk(settings, file.root);
    }

    internal static byte[] ReadRaw(ES3Settings settings)
    {
        if (settings.location == ES3.Location.Cache)
            return cache.TryGetValue(settings.FullPath, out var f) ? settings.encoding.GetBytes(f.root.ToString()) : new byte[0];
        return File.Exists(settings.FullPath) ? File.ReadAllBytes(settings.FullPath) : new byte[0];
    }

    internal static void WriteRaw(ES3Settings settings, byte[] bytes)
    {
        if (settings.location == ES3.Location.Cache)
        {
            var f = Open(settings);
            f.root = Parse(settings.encoding.GetString(bytes));
            return;
        }
        var dir = Path.GetDirectoryName(settings.FullPath);
        if (!string.IsNullOrEmpty(dir)) Directory.CreateDirectory(dir);
        File.WriteAllBytes(settings.FullPath, bytes);
    }

    static JObject Parse(string text) => string.IsNullOrWhiteSpace(text) ? new JObject() : JObject.Parse(text);

    static JObject ReadDisk(ES3Settings settings) =>
        File.Exists(settings.FullPath) ? Parse(File.ReadAllText(settings.FullPath, settings.encoding)) : new JObject();

    static void WriteDisk(ES3Settings settings, JObject root) => WriteRaw(new ES3Settings(null, settings) { location = ES3.Location.File }, settings.encoding.GetBytes(root.ToString()));

    public void Save<T>(string key, T value)
    {
        var type = value == null ? typeof(T) : value.GetType();
        root[key] = new JObject { ["__type"] = ES3IO.TypeName(type), ["value"] = ES3IO.ToToken(value, typeof(T)) };
    }

    public T Load<T>(string key)
    {
        if (!(root[key] is JObject entry)) throw new KeyNotFoundException("Key \"" + key + "\" was not found in file \"" + settings.FullPath + "\"");
        return (T)ES3IO.FromToken(entry["value"], typeof(T) == typeof(object) ? ES3IO.ResolveType((string)entry["__type"]) ?? typeof(object) : typeof(T));
    }

    public T Load<T>(string key, T defaultValue) => KeyExists(key) ? Load<T>(key) : defaultValue;
    public object Load(string key) => Load<object>(key);
    public object Load(string key, object defaultValue) => KeyExists(key) ? Load<object>(key) : defaultValue;

    public bool KeyExists(string key) => root[key] is JObject;
    public void DeleteKey(string key) => root.Remove(key);
    public string[] GetKeys() => root.Properties().Select(p => p.Name).ToArray();
    public void Clear() => root = new JObject();

    public void Sync() => WriteDisk(settings, root);
    public void Sync(ES3Settings settings) => WriteDisk(settings, root);

    public byte[] LoadRawBytes() => settings.encoding.GetBytes(root.ToString());
    public void SaveRaw(byte[] bytes) => root = Parse(settings.encoding.GetString(bytes));
}

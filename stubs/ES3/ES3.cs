// Stand-in for ES3 (Easy Save 3, global namespace): keyed values saved to and loaded from a save file, with an in-memory cache.
using System;
using System.IO;

public static class ES3
{
    public enum Location { File, PlayerPrefs, InternalMS, Resources, Cache }
    public enum Directory { PersistentDataPath, DataPath }
    public enum EncryptionType { None, AES }
    public enum CompressionType { None, Gzip }
    public enum Format { JSON }

    static ES3Settings S(ES3Settings settings) => settings ?? new ES3Settings();
    static ES3Settings S(string filePath) => new ES3Settings(filePath);

    public static void Save<T>(string key, T value) => Save(key, value, S((ES3Settings)null));
    public static void Save<T>(string key, T value, string filePath) => Save(key, value, S(filePath));
    public static void Save<T>(string key, T value, string filePath, ES3Settings settings) => Save(key, value, new ES3Settings(filePath, settings));

    public static void Save<T>(string key, T value, ES3Settings settings)
    {
        var file = ES3File.Open(S(settings));
        file.Save(key, value);
        file.CommitIfFile();
    }

    public static void Save(string key, object value) => Save<object>(key, value);
    public static void Save(string key, object value, ES3Settings settings) => Save<object>(key, value, settings);

    public static T Load<T>(string key) => Load<T>(key, S((ES3Settings)null));
    public static T Load<T>(string key, string filePath) => Load<T>(key, S(filePath));
    public static T Load<T>(string key, ES3Settings settings) => ES3File.Open(S(settings)).Load<T>(key);
    public static T Load<T>(string key, T defaultValue) => Load(key, defaultValue, S((ES3Settings)null));
    public static T Load<T>(string key, string filePath, T defaultValue) => Load(key, defaultValue, S(filePath));
    public static T Load<T>(string key, T defaultValue, ES3Settings settings) => ES3File.Open(S(settings)).Load(key, defaultValue);
    public static object Load(string key) => Load(key, S((ES3Settings)null));
    public static object Load(string key, ES3Settings settings) => ES3File.Open(S(settings)).Load(key);
    public static object Load(string key, object defaultValue, ES3Settings settings) => KeyExists(key, settings) ? Load(key, settings) : defaultValue;

    public static bool KeyExists(string key) => KeyExists(key, S((ES3Settings)null));
    public static bool KeyExists(string key, string filePath) => KeyExists(key, S(filePath));
    public static bool KeyExists(string key, ES3Settings settings) => ES3File.Open(S(settings)).KeyExists(key);

    public static void DeleteKey(string key) => DeleteKey(key, S((ES3Settings)null));
    public static void DeleteKey(string key, string filePath) => DeleteKey(key, S(filePath));

    public static void DeleteKey(string key, ES3Settings settings)
    {
        var file = ES3File.Open(S(settings));
        file.DeleteKey(key);
        file.CommitIfFile();
    }

    public static string[] GetKeys() => GetKeys(S((ES3Settings)null));
    public static string[] GetKeys(string filePath) => GetKeys(S(filePath));
    public static string[] GetKeys(ES3Settings settings) => ES3File.Open(S(settings)).GetKeys();

    public static bool FileExists() => FileExists(S((ES3Settings)null));
    public static bool FileExists(string filePath) => FileExists(S(filePath));
    public static bool FileExists(ES3Settings settings) =>
        S(settings).location == Location.Cache ? ES3File.IsCached(S(settings)) : File.Exists(S(settings).FullPath);

    public static void DeleteFile() => DeleteFile(S((ES3Settings)null));
    public static void DeleteFile(string filePath) => DeleteFile(S(filePath));

    public static void DeleteFile(ES3Settings settings)
    {
        settings = S(settings);
        if (settings.location == Location.Cache) ES3File.RemoveCached(settings);
        else if (File.Exists(settings.FullPath)) File.Delete(settings.FullPath);
    }

    public static void CopyFile(string oldFilePath, string newFilePath) => CopyFile(S(oldFilePath), S(newFilePath));
    public static void CopyFile(ES3Settings oldSettings, ES3Settings newSettings) => SaveRaw(LoadRawBytes(oldSettings), newSettings);

    public static void SaveRaw(byte[] bytes) => SaveRaw(bytes, S((ES3Settings)null));
    public static void SaveRaw(byte[] bytes, string filePath) => SaveRaw(bytes, S(filePath));
    public static void SaveRaw(byte[] bytes, ES3Settings settings) => ES3File.WriteRaw(S(settings), bytes);
    public static void SaveRaw(string str) => SaveRaw(str, S((ES3Settings)null));
    public static void SaveRaw(string str, string filePath) => SaveRaw(str, S(filePath));
    public static void SaveRaw(string str, ES3Settings settings) => SaveRaw(S(settings).encoding.GetBytes(str), settings);

    public static byte[] LoadRawBytes() => LoadRawBytes(S((ES3Settings)null));
    public static byte[] LoadRawBytes(string filePath) => LoadRawBytes(S(filePath));
    public static byte[] LoadRawBytes(ES3Settings settings) => ES3File.ReadRaw(S(settings));
    public static string LoadRawString() => LoadRawString(S((ES3Settings)null));
    public static string LoadRawString(string filePath) => LoadRawString(S(filePath));
    public static string LoadRawString(ES3Settings settings) => S(settings).encoding.GetString(LoadRawBytes(settings));

    public static void CacheFile() => CacheFile(S((ES3Settings)null));
    public static void CacheFile(string filePath) => CacheFile(S(filePath));
    public static void CacheFile(ES3Settings settings) => ES3File.CacheFromDisk(S(settings));

    public static void StoreCachedFile() => StoreCachedFile(S((ES3Settings)null));
    public static void StoreCachedFile(string filePath) => StoreCachedFile(S(filePath));
    public static void StoreCachedFile(ES3Settings settings) => ES3File.StoreToDisk(S(settings));

    public static DateTime GetTimestamp(ES3Settings settings) =>
        File.Exists(S(settings).FullPath) ? File.GetLastWriteTimeUtc(S(settings).FullPath) : new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
}

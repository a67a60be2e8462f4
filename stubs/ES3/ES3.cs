// Stand-in for ES3 (Easy Save 3, global namespace): keyed values saved to and loaded from a save file, with an in-memory cache.
using System.IO;

public static class ES3
{
    public enum Location { File, PlayerPrefs, InternalMS, Resources, Cache }
    public enum Directory { PersistentDataPath, DataPath }
    public enum EncryptionType { None, AES }
    public enum CompressionType { None, Gzip }
    public enum Format { JSON }

    static ES3Settings S(ES3Settings settings) => settings ?? new ES3Settings();

    public static void Save<T>(string key, T value, ES3Settings settings)
    {
        var file = ES3File.Open(S(settings));
        file.Save(key, value);
        file.CommitIfFile();
    }

    /// <summary>
    /// A missing file reads as empty here, so this throws KeyNotFoundException from ES3File.Load;
    /// Easy Save 3 throws FileNotFoundException when the file does not exist.
    /// </summary>
    public static T Load<T>(string key, ES3Settings settings) => ES3File.Open(S(settings)).Load<T>(key);
    public static T Load<T>(string key, T defaultValue, ES3Settings settings) => ES3File.Open(S(settings)).Load(key, defaultValue);
    public static object Load(string key, ES3Settings settings) => ES3File.Open(S(settings)).Load(key);

    public static bool KeyExists(string key, ES3Settings settings) => ES3File.Open(S(settings)).KeyExists(key);

    public static void DeleteKey(string key, ES3Settings settings)
    {
        var file = ES3File.Open(S(settings));
        file.DeleteKey(key);
        file.CommitIfFile();
    }

    public static string[] GetKeys(ES3Settings settings) => ES3File.Open(S(settings)).GetKeys();

    public static bool FileExists(ES3Settings settings) =>
        S(settings).location == Location.Cache ? ES3File.IsCached(S(settings)) : File.Exists(S(settings).FullPath);

    public static void DeleteFile(ES3Settings settings)
    {
        settings = S(settings);
        if (settings.location == Location.Cache) ES3File.RemoveCached(settings);
        else if (File.Exists(settings.FullPath)) File.Delete(settings.FullPath);
    }

    public static void SaveRaw(byte[] bytes, ES3Settings settings) => ES3File.WriteRaw(S(settings), bytes);

    public static byte[] LoadRawBytes(ES3Settings settings) => ES3File.ReadRaw(S(settings));

    public static void CacheFile(ES3Settings settings) => ES3File.CacheFromDisk(S(settings));

    public static void StoreCachedFile(ES3Settings settings) => ES3File.StoreToDisk(S(settings));
}

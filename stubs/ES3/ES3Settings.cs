// Stand-in for ES3Settings (Easy Save 3, global namespace): where and how a save file is kept.
using System;
using System.IO;
using UnityEngine;

public class ES3Settings
{
    public static ES3Settings defaultSettings = new ES3Settings(ES3.Location.File);

    public ES3.Location location = ES3.Location.File;
    public string path = "SaveFile.es3";
    /// <summary>
    /// Nothing in this stub reads the encryption, compression or buffer settings, so files are
    /// always written as plain JSON text; Easy Save 3 encrypts with AES and compresses with Gzip
    /// when these are set.
    /// </summary>
    public ES3.EncryptionType encryptionType;
    public string encryptionPassword = "password";
    public ES3.CompressionType compressionType;
    public ES3.Directory directory = ES3.Directory.PersistentDataPath;
    public ES3.Format format;
    public int bufferSize = 2048;
    public System.Text.Encoding encoding = System.Text.Encoding.UTF8;

    public ES3Settings(string path = null, ES3Settings settings = null)
    {
        if (settings != null) CopyFrom(settings);
        else if (defaultSettings != null) CopyFrom(defaultSettings);
        if (path != null) this.path = path;
    }

    public ES3Settings(string path, params Enum[] enums) : this(path, (ES3Settings)null) => Apply(enums);

    public ES3Settings(params Enum[] enums) : this(null, (ES3Settings)null) => Apply(enums);

    public ES3Settings(ES3.EncryptionType encryptionType, string encryptionPassword) : this(null, (ES3Settings)null)
    {
        this.encryptionType = encryptionType;
        this.encryptionPassword = encryptionPassword;
    }

    public ES3Settings(string path, ES3.EncryptionType encryptionType, string encryptionPassword, ES3Settings settings = null) : this(path, settings)
    {
        this.encryptionType = encryptionType;
        this.encryptionPassword = encryptionPassword;
    }

    void Apply(Enum[] enums)
    {
        foreach (var e in enums)
        {
            switch (e)
            {
                case ES3.Location l: location = l; break;
                case ES3.Directory d: directory = d; break;
                case ES3.EncryptionType t: encryptionType = t; break;
                case ES3.CompressionType c: compressionType = c; break;
                case ES3.Format f: format = f; break;
            }
        }
    }

    void CopyFrom(ES3Settings s)
    {
        location = s.location;
        path = s.path;
        encryptionType = s.encryptionType;
        encryptionPassword = s.encryptionPassword;
        compressionType = s.compressionType;
        directory = s.directory;
        format = s.format;
        bufferSize = s.bufferSize;
        encoding = s.encoding;
    }

    public string FullPath
    {
        get
        {
            if (Path.IsPathRooted(path)) return path;
            var dir = directory == ES3.Directory.DataPath ? Application.dataPath : Application.persistentDataPath;
            return Path.Combine(dir, path);
        }
    }

    public object Clone() => new ES3Settings(null, this);
}

// Stand-in for UnityEngine.Shader (Unity engine): property ids, global properties and keywords kept in memory; a shader's
// own properties are those the player declares for it (its source's Properties block).
using System.Collections.Generic;

namespace UnityEngine
{
    public class Shader : Object
    {
        static readonly Dictionary<string, int> s_Ids = new Dictionary<string, int>();
        static readonly Dictionary<string, Shader> s_Shaders = new Dictionary<string, Shader>();
        static readonly Dictionary<int, object> s_Globals = new Dictionary<int, object>();
        static readonly HashSet<string> s_Keywords = new HashSet<string>();

        public static int PropertyToID(string name)
        {
            lock (s_Ids)
            {
                if (!s_Ids.TryGetValue(name, out int id)) s_Ids[name] = id = s_Ids.Count + 1;
                return id;
            }
        }

        public static Shader Find(string name)
        {
            // Any name yields a shader here, created and cached on first request, whereas Unity's
            // Shader.Find returns null when no shader of that name is included in the build.
            if (!s_Shaders.TryGetValue(name, out var s)) s_Shaders[name] = s = new Shader { name = name };
            return s;
        }

        string[] m_Properties = new string[0];

        /// <summary>Not in Unity: the player declares the properties the named shader's source holds.</summary>
        public static Shader Declare(string name, params string[] properties)
        {
            var s = Find(name);
            s.m_Properties = properties;
            return s;
        }

        /// <summary>
        /// Always true in this stub, whereas Unity reports whether the shader can run on the
        /// current graphics device.
        /// </summary>
        public bool isSupported => true;
        public int FindPropertyIndex(string propertyName) => System.Array.IndexOf(m_Properties, propertyName);

        static T Get<T>(int id) => s_Globals.TryGetValue(id, out var v) && v is T t ? t : default;
        public static void SetGlobalFloat(string name, float value) => s_Globals[PropertyToID(name)] = value;
        public static void SetGlobalFloat(int nameID, float value) => s_Globals[nameID] = value;
        public static void SetGlobalInt(string name, int value) => s_Globals[PropertyToID(name)] = (float)value;
        public static void SetGlobalInt(int nameID, int value) => s_Globals[nameID] = (float)value;
        public static void SetGlobalColor(string name, Color value) => s_Globals[PropertyToID(name)] = value;
        public static void SetGlobalColor(int nameID, Color value) => s_Globals[nameID] = value;
        public static void SetGlobalVector(string name, Vector4 value) => s_Globals[PropertyToID(name)] = value;
        public static void SetGlobalVector(int nameID, Vector4 value) => s_Globals[nameID] = value;
        public static void SetGlobalTexture(string name, Texture value) => s_Globals[PropertyToID(name)] = value;
        public static void SetGlobalTexture(int nameID, Texture value) => s_Globals[nameID] = value;
        public static void SetGlobalMatrix(string name, Matrix4x4 value) => s_Globals[PropertyToID(name)] = value;
        public static void SetGlobalMatrix(int nameID, Matrix4x4 value) => s_Globals[nameID] = value;
        public static float GetGlobalFloat(string name) => Get<float>(PropertyToID(name));
        public static float GetGlobalFloat(int nameID) => Get<float>(nameID);
        public static int GetGlobalInt(string name) => (int)Get<float>(PropertyToID(name));
        public static int GetGlobalInt(int nameID) => (int)Get<float>(nameID);
        public static Color GetGlobalColor(string name) => Get<Color>(PropertyToID(name));
        public static Color GetGlobalColor(int nameID) => Get<Color>(nameID);
        public static Vector4 GetGlobalVector(string name) => Get<Vector4>(PropertyToID(name));
        public static Vector4 GetGlobalVector(int nameID) => Get<Vector4>(nameID);
        public static Texture GetGlobalTexture(string name) => Get<Texture>(PropertyToID(name));
        public static Texture GetGlobalTexture(int nameID) => Get<Texture>(nameID);
        public static void EnableKeyword(string keyword) => s_Keywords.Add(keyword);
        public static void DisableKeyword(string keyword) => s_Keywords.Remove(keyword);
        public static bool IsKeywordEnabled(string keyword) => s_Keywords.Contains(keyword);
    }
}

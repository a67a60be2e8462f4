// Stand-in for UnityEngine.SceneManagement.Scene (Unity engine): a handle on a scene held by SceneManager. Also holds the internal SceneData.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    internal sealed class SceneData
    {
        internal string m_Name, m_Path;
        internal int m_Handle, m_BuildIndex = -1;
        internal bool m_Loaded;
        internal readonly List<GameObject> m_Roots = new List<GameObject>();
    }

    [Serializable]
    public struct Scene : IEquatable<Scene>
    {
        internal readonly SceneData m_Data;
        internal Scene(SceneData data) { m_Data = data; }

        public int handle => m_Data?.m_Handle ?? 0;
        public string name { get => m_Data?.m_Name; set { if (m_Data != null) m_Data.m_Name = value; } }
        public string path => m_Data?.m_Path ?? "";
        public int buildIndex => m_Data?.m_BuildIndex ?? -1;
        public bool isLoaded => m_Data != null && m_Data.m_Loaded;
        public bool isDirty => false;
        public bool isSubScene { get; set; }
        public int rootCount => m_Data?.m_Roots.Count ?? 0;
        public bool IsValid() => m_Data != null;
        /// <summary>
        /// An invalid scene gives an empty array here, whereas Unity throws an ArgumentException.
        /// </summary>
        public GameObject[] GetRootGameObjects() => m_Data == null ? Array.Empty<GameObject>() : m_Data.m_Roots.FindAll(g => Object.IsAlive(g)).ToArray();
        public void GetRootGameObjects(List<GameObject> rootGameObjects) { rootGameObjects.Clear(); rootGameObjects.AddRange(GetRootGameObjects()); }

        public static bool operator ==(Scene a, Scene b) => a.m_Data == b.m_Data;
        public static bool operator !=(Scene a, Scene b) => a.m_Data != b.m_Data;
        public bool Equals(Scene other) => m_Data == other.m_Data;
        public override bool Equals(object o) => o is Scene s && Equals(s);
        public override int GetHashCode() => handle;
        public override string ToString() => name;
    }
}

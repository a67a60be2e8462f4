// Stand-in for UnityEngine.SortingLayer (Unity engine): layer names and ids, "Default" plus any name asked for.
using System.Collections.Generic;

namespace UnityEngine
{
    public struct SortingLayer
    {
        static readonly List<string> s_Names = new List<string> { "Default" };
        int m_Id;
        public int id => m_Id;
        public string name => IDToName(m_Id);
        public int value => GetLayerValueFromID(m_Id);
        public static SortingLayer[] layers
        {
            get { var a = new SortingLayer[s_Names.Count]; for (int i = 0; i < a.Length; i++) a[i].m_Id = i; return a; }
        }
        public static int NameToID(string name)
        {
            if (string.IsNullOrEmpty(name)) return 0;
            int i = s_Names.IndexOf(name);
            // An unknown name is added here as a new layer with the next index, whereas Unity
            // never creates a sorting layer at runtime.
            if (i < 0) { s_Names.Add(name); i = s_Names.Count - 1; }
            return i;
        }
        public static string IDToName(int id) => id >= 0 && id < s_Names.Count ? s_Names[id] : "";
        public static bool IsValid(int id) => id >= 0 && id < s_Names.Count;
        public static int GetLayerValueFromID(int id) => id;
        public static int GetLayerValueFromName(string name) => NameToID(name);
    }
}

// Stand-in for UnityEngine.LayerMask (Unity engine): layer bit masks over a name table (Unity's built-in layers plus names the player adds).
using System;

namespace UnityEngine
{
    [Serializable]
    public struct LayerMask
    {
        static readonly string[] s_Names = new string[32];
        static LayerMask() { s_Names[0] = "Default"; s_Names[1] = "TransparentFX"; s_Names[2] = "Ignore Raycast"; s_Names[4] = "Water"; s_Names[5] = "UI"; }
        /// <summary>
        /// Unity has no runtime setter for layer names, so this stub adds one to fill the table
        /// that LayerToName, NameToLayer and GetMask read.
        /// </summary>
        public static void SetLayerName(int layer, string name) => s_Names[layer] = name;

        [SerializeField] private int m_Mask;
        public int value { get => m_Mask; set => m_Mask = value; }
        public static implicit operator int(LayerMask mask) => mask.m_Mask;
        public static implicit operator LayerMask(int intVal) => new LayerMask { m_Mask = intVal };
        public static string LayerToName(int layer) => layer >= 0 && layer < 32 ? s_Names[layer] ?? "" : "";
        public static int NameToLayer(string layerName) => Array.IndexOf(s_Names, layerName);
        public static int GetMask(params string[] layerNames)
        {
            int mask = 0;
            foreach (var n in layerNames) { var l = NameToLayer(n); if (l != -1) mask |= 1 << l; }
            return mask;
        }
    }
}

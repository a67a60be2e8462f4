// Stand-in for PixelCrushers.TagMask (Pixel Crushers common): a list of tags a GameObject is checked against.
using System;
using UnityEngine;

namespace PixelCrushers
{
    [Serializable]
    public class TagMask
    {
        public string[] m_tags = new string[0];

        public bool IsInTagMask(string tag)
        {
            if (m_tags == null || m_tags.Length == 0) return true;
            return Array.IndexOf(m_tags, tag) >= 0;
        }

        public bool IsInTagMask(GameObject go) => go != null && IsInTagMask(go.tag);
    }
}

// Stand-in for UnityEngine.TextAsset (Unity engine): an asset's contents as bytes.
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        readonly byte[] m_Bytes;
        public TextAsset() : this("") { }
        public TextAsset(string text) { m_Bytes = Encoding.UTF8.GetBytes(text ?? ""); }
        public byte[] bytes => m_Bytes;
    }
}

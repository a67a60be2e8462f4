// Stand-in for TMPro.TMP_TextInfo (TextMeshPro): counts filled by TMP_Text.ForceMeshUpdate.
namespace TMPro
{
    public class TMP_TextInfo
    {
        public int characterCount;
        public int spriteCount;
        public int spaceCount;
        public int wordCount;
        public int linkCount;
        public int lineCount;
        public int pageCount;
        public int materialCount;
    }
}

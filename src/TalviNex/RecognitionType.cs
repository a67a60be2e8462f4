/*
 * Recognition levels valued 1, 2, 4; default zero matches none.
 */
namespace TalviNex
{
    public enum RecognitionType
    {
        Unknown=1,
        HalfRecognize=2,
        FullRecognize=4
    }
}

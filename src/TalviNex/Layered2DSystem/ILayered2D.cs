/*
 * Declares an integer z-position that implementers let callers read and write.
 */
namespace TalviNex.Layered2DSystem
{
    public interface ILayered2D
    {
        public int ZPosition { get; set; }
    }
}

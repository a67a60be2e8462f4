/*
 * Contract for an object that can hang from and be released from an IAnchor.
 */
namespace TalviNex.Hangable
{
    public interface IHangable
    {
        void Hang(IAnchor anchor);
        void Release(IAnchor anchor);
    }
}

// Stand-in for Cinemachine.CinemachineBlend (Cinemachine 2.x): a blend between two cameras; nothing is blended here.
namespace Cinemachine
{
    public class CinemachineBlend
    {
    }
}

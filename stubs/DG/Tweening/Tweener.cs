// Stand-in for DG.Tweening.Tweener (DOTween): a tween that drives one value.
namespace DG.Tweening
{
    public abstract class Tweener : Tween
    {
        internal abstract void SetFrom(bool relative);
    }
}

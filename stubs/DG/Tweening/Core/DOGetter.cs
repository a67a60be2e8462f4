// Stand-in for DG.Tweening.Core.DOGetter/DOSetter (DOTween): value accessors a tween drives.
namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);
}

// Stand-in for DG.Tweening.TweenCallback (DOTween): callback delegates.
namespace DG.Tweening
{
    public delegate void TweenCallback();
    public delegate void TweenCallback<in T>(T value);
}

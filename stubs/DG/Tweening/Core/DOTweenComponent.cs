// Stand-in for DG.Tweening.Core.DOTweenComponent (DOTween): the hidden object whose frame updates advance all tweens.
using UnityEngine;

namespace DG.Tweening.Core
{
    [AddComponentMenu("")]
    public class DOTweenComponent : MonoBehaviour
    {
        void Update() => DOTween.Update(UpdateType.Normal, Time.deltaTime, Time.unscaledDeltaTime);
        void LateUpdate() => DOTween.Update(UpdateType.Late, Time.deltaTime, Time.unscaledDeltaTime);
        void FixedUpdate() => DOTween.Update(UpdateType.Fixed, Time.fixedDeltaTime, Time.fixedDeltaTime);
    }
}

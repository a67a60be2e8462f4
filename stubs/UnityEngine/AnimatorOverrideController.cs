// Stand-in for UnityEngine.AnimatorOverrideController (Unity animation module): a controller whose clips override another's.
using System.Collections.Generic;

namespace UnityEngine
{
    public class AnimatorOverrideController : RuntimeAnimatorController
    {
        readonly Dictionary<string, AnimationClip> _overrides = new Dictionary<string, AnimationClip>();
        public AnimatorOverrideController() { }
        public AnimatorOverrideController(RuntimeAnimatorController controller) { runtimeAnimatorController = controller; }
        public RuntimeAnimatorController runtimeAnimatorController { get; set; }
        public int overridesCount => _overrides.Count;
        public AnimationClip this[string name]
        {
            get => _overrides.TryGetValue(name, out var c) ? c : null;
            set => _overrides[name] = value;
        }
        public AnimationClip this[AnimationClip clip]
        {
            get => this[clip.name];
            set => this[clip.name] = value;
        }
        public void GetOverrides(List<KeyValuePair<AnimationClip, AnimationClip>> overrides)
        {
            overrides.Clear();
            if (runtimeAnimatorController != null)
                foreach (var c in runtimeAnimatorController.animationClips) overrides.Add(new KeyValuePair<AnimationClip, AnimationClip>(c, this[c]));
        }
        public void ApplyOverrides(IList<KeyValuePair<AnimationClip, AnimationClip>> overrides)
        {
            foreach (var p in overrides) if (p.Key != null) this[p.Key] = p.Value;
        }
    }
}

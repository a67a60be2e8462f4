// Stand-in for UnityEngine.Animator (Unity animation module), with AnimatorStateInfo, AnimatorClipInfo,
// AnimatorControllerParameter(Type), AnimatorUpdateMode and AnimatorCullingMode: records the played state per layer,
// advances its time each frame (firing the clip's events it passes), and stores parameters. No clips are sampled.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum AnimatorControllerParameterType { Float = 1, Int = 3, Bool = 4, Trigger = 9 }
    public enum AnimatorUpdateMode { Normal = 0, AnimatePhysics = 1, UnscaledTime = 2 }
    public enum AnimatorCullingMode { AlwaysAnimate = 0, CullUpdateTransforms = 1, CullCompletely = 2 }

    public class AnimatorControllerParameter
    {
        public string name;
        public AnimatorControllerParameterType type;
        public float defaultFloat;
        public int defaultInt;
        public bool defaultBool;
        public int nameHash => Animator.StringToHash(name);
    }

    public struct AnimatorStateInfo
    {
        internal int m_Name, m_Path, m_Tag, m_Played;
        internal float m_Length, m_Time, m_Speed;
        internal bool m_Loop;
        public int fullPathHash => m_Path;
        public int shortNameHash => m_Name;
        public int nameHash => m_Path;
        public int tagHash => m_Tag;
        public float normalizedTime => m_Length > 0 ? m_Time / m_Length : 0f;
        public float length => m_Length;
        public float speed => m_Speed;
        public float speedMultiplier => 1f;
        public bool loop => m_Loop;
        public bool IsName(string name) { int h = Animator.StringToHash(name); return h == m_Name || h == m_Path || h == m_Played; }
        public bool IsTag(string tag) => Animator.StringToHash(tag) == m_Tag;
    }

    public struct AnimatorClipInfo
    {
        public AnimationClip clip { get; internal set; }
        public float weight { get; internal set; }
    }

    public class Animator : Behaviour
    {
        [System.Serializable] class Layer { public string name; public int hash; public string stateName; public float time; public float weight = 1f; }

        readonly Dictionary<int, float> _floats = new Dictionary<int, float>();
        readonly Dictionary<int, int> _ints = new Dictionary<int, int>();
        readonly Dictionary<int, bool> _bools = new Dictionary<int, bool>();
        readonly List<Layer> _layers = new List<Layer> { new Layer { name = "Base Layer" } };
        readonly Dictionary<int, string> _names = new Dictionary<int, string>();

        public RuntimeAnimatorController runtimeAnimatorController { get; set; }
        public float speed { get; set; } = 1f;
        public AnimatorUpdateMode updateMode { get; set; }
        public AnimatorCullingMode cullingMode { get; set; }
        public bool applyRootMotion { get; set; }
        public bool keepAnimatorStateOnDisable { get; set; }
        public bool fireEvents { get; set; } = true;
        public bool isInitialized => true;
        public bool hasBoundPlayables => false;
        public int layerCount => _layers.Count;
        public Avatar avatar { get; set; }

        public AnimatorControllerParameter[] parameters
        {
            get
            {
                var list = new List<AnimatorControllerParameter>();
                // Only parameters that have been set on this object are listed, with their current
                // values as defaults. Unity lists the controller's parameters.
                foreach (var p in _floats) list.Add(new AnimatorControllerParameter { name = NameOf(p.Key), type = AnimatorControllerParameterType.Float, defaultFloat = p.Value });
                foreach (var p in _ints) list.Add(new AnimatorControllerParameter { name = NameOf(p.Key), type = AnimatorControllerParameterType.Int, defaultInt = p.Value });
                foreach (var p in _bools) list.Add(new AnimatorControllerParameter { name = NameOf(p.Key), type = AnimatorControllerParameterType.Bool, defaultBool = p.Value });
                return list.ToArray();
            }
        }
        public int parameterCount => parameters.Length;
        public AnimatorControllerParameter GetParameter(int index) => parameters[index];

        static readonly Dictionary<string, int> s_Hashes = new Dictionary<string, int>();
        static readonly Dictionary<int, string> s_Strings = new Dictionary<int, string>();
        public static int StringToHash(string name)
        {
            name ??= "";
            lock (s_Hashes)
            {
                if (s_Hashes.TryGetValue(name, out int h)) return h;
                uint crc = 0xFFFFFFFF;
                foreach (byte b in System.Text.Encoding.UTF8.GetBytes(name))
                {
                    crc ^= b;
                    for (int k = 0; k < 8; k++) crc = (crc >> 1) ^ (0xEDB88320u & (uint)-(int)(crc & 1));
                }
                h = (int)~crc;
                s_Hashes[name] = h;
                s_Strings[h] = name;
                return h;
            }
        }
        string NameOf(int hash) { lock (s_Hashes) return s_Strings.TryGetValue(hash, out var s) ? s : hash.ToString(); }

        public void SetFloat(string name, float value) => _floats[StringToHash(name)] = value;
        public void SetFloat(int id, float value) => _floats[id] = value;
        /// <summary>
        /// The damping arguments are ignored and the value is set at once. Unity moves the value
        /// toward the target over dampTime.
        /// </summary>
        public void SetFloat(string name, float value, float dampTime, float deltaTime) => SetFloat(name, value);
        public void SetFloat(int id, float value, float dampTime, float deltaTime) => SetFloat(id, value);
        public float GetFloat(string name) => GetFloat(StringToHash(name));
        public float GetFloat(int id) => _floats.TryGetValue(id, out var v) ? v : 0f;
        public void SetInteger(string name, int value) => _ints[StringToHash(name)] = value;
        public void SetInteger(int id, int value) => _ints[id] = value;
        public int GetInteger(string name) => GetInteger(StringToHash(name));
        public int GetInteger(int id) => _ints.TryGetValue(id, out var v) ? v : 0;
        public void SetBool(string name, bool value) => _bools[StringToHash(name)] = value;
        public void SetBool(int id, bool value) => _bools[id] = value;
        public bool GetBool(string name) => GetBool(StringToHash(name));
        public bool GetBool(int id) => _bools.TryGetValue(id, out var v) && v;
        /// <summary>
        /// A trigger stays true until ResetTrigger because no transition consumes it here. Unity
        /// resets it when a transition uses it.
        /// </summary>
        public void SetTrigger(string name) => _bools[StringToHash(name)] = true;
        public void SetTrigger(int id) => _bools[id] = true;
        public void ResetTrigger(string name) => _bools[StringToHash(name)] = false;
        public void ResetTrigger(int id) => _bools[id] = false;

        Layer LayerAt(int layer)
        {
            if (layer < 0) layer = 0;
            while (_layers.Count <= layer) _layers.Add(new Layer { name = "Layer " + _layers.Count });
            return _layers[layer];
        }

        /// <summary>
        /// An unknown name adds a new layer and returns its index, unlike Unity, which returns -1.
        /// </summary>
        public int GetLayerIndex(string layerName)
        {
            for (int i = 0; i < _layers.Count; i++) if (_layers[i].name == layerName) return i;
            _layers.Add(new Layer { name = layerName });
            return _layers.Count - 1;
        }
        public string GetLayerName(int layerIndex) => LayerAt(layerIndex).name;
        public float GetLayerWeight(int layerIndex) => LayerAt(layerIndex).weight;
        public void SetLayerWeight(int layerIndex, float weight) => LayerAt(layerIndex).weight = weight;

        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            StringToHash(stateName);
            PlayState(LayerAt(layer), stateName, StringToHash(stateName), normalizedTime);
        }
        public void Play(int stateNameHash, int layer = -1, float normalizedTime = float.NegativeInfinity) =>
            PlayState(LayerAt(layer), NameOf(stateNameHash), stateNameHash, normalizedTime);
        public void PlayInFixedTime(string stateName, int layer = -1, float fixedTime = float.NegativeInfinity) => Play(stateName, layer);
        /// <summary>
        /// The transition duration is ignored: the state switches at once, and IsInTransition stays
        /// false.
        /// </summary>
        public void CrossFade(string stateName, float normalizedTransitionDuration, int layer = -1, float normalizedTimeOffset = float.NegativeInfinity) => Play(stateName, layer, normalizedTimeOffset);
        public void CrossFade(int stateHashName, float normalizedTransitionDuration, int layer = -1, float normalizedTimeOffset = float.NegativeInfinity) => Play(stateHashName, layer, normalizedTimeOffset);
        public void CrossFadeInFixedTime(string stateName, float fixedTransitionDuration, int layer = -1) => Play(stateName, layer);

        void PlayState(Layer l, string name, int hash, float normalizedTime)
        {
            string shortName = name.Contains(".") ? name.Substring(name.LastIndexOf('.') + 1) : name;
            bool same = l.hash == hash || l.stateName == shortName;
            l.stateName = shortName;
            l.hash = hash;
            if (!float.IsNegativeInfinity(normalizedTime)) l.time = normalizedTime * LengthOf(shortName);
            else if (!same) l.time = 0f;
        }

        /// <summary>
        /// A state's length is the length of the controller clip with the same name, or 1 when none
        /// matches. Unity instead takes it from the motion assigned to the state.
        /// </summary>
        float LengthOf(string state)
        {
            var clips = runtimeAnimatorController != null ? runtimeAnimatorController.animationClips : null;
            if (clips != null && state != null)
                foreach (var c in clips) if (c != null && c.name == state) return c.length;
            return 1f;
        }

        AnimationClip ClipOf(string state)
        {
            var clips = runtimeAnimatorController != null ? runtimeAnimatorController.animationClips : null;
            if (clips != null && state != null)
                foreach (var c in clips) if (c != null && c.name == state) return c;
            return null;
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            var l = LayerAt(layerIndex);
            var clip = ClipOf(l.stateName);
            string layerPath = l.name + "." + (l.stateName ?? "");
            return new AnimatorStateInfo
            {
                m_Name = StringToHash(l.stateName ?? ""), m_Path = StringToHash(layerPath), m_Length = LengthOf(l.stateName),
                m_Time = l.time, m_Speed = speed, m_Played = l.hash, m_Loop = clip != null && clip.isLooping
            };
        }
        public AnimatorStateInfo GetNextAnimatorStateInfo(int layerIndex) => default;
        public bool IsInTransition(int layerIndex) => false;
        /// <summary>
        /// This is always true here, unlike Unity, which reports whether the layer has that state.
        /// </summary>
        public bool HasState(int layerIndex, int stateID) => true;
        public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layerIndex)
        {
            var clip = ClipOf(LayerAt(layerIndex).stateName);
            return clip == null ? new AnimatorClipInfo[0] : new[] { new AnimatorClipInfo { clip = clip, weight = 1f } };
        }
        public int GetCurrentAnimatorClipInfoCount(int layerIndex) => GetCurrentAnimatorClipInfo(layerIndex).Length;
        public AnimatorClipInfo[] GetNextAnimatorClipInfo(int layerIndex) => new AnimatorClipInfo[0];

        /// <summary>
        /// This only advances time and fires the events passed. Each event gets its
        /// stringParameter, unlike Unity, which passes the parameter that matches the receiving
        /// method.
        /// </summary>
        public void Update(float deltaTime)
        {
            foreach (var l in _layers.ToArray())
            {
                if (l.stateName == null) continue;
                float from = l.time;
                l.time += deltaTime * speed;
                // The clip's events between the last frame and this one call their function on this object's components.
                if (fireEvents && ClipOf(l.stateName) is AnimationClip clip)
                    foreach (var e in clip.events)
                        if (e.time > from && e.time <= l.time)
                            gameObject.SendMessage(e.functionName, e.stringParameter, SendMessageOptions.DontRequireReceiver);
            }
        }
        /// <summary>
        /// This clears every layer, so nothing plays until Play is called. Unity returns to the
        /// controller's default states.
        /// </summary>
        public void Rebind() { foreach (var l in _layers) { l.stateName = null; l.hash = 0; l.time = 0; } }
        public void WriteDefaultValues() { }
        public void StopPlayback() { }

        static readonly List<Animator> s_All = new List<Animator>();
        static Animator() { PlayerLoopRunner.AfterUpdate += () => { s_All.RemoveAll(a => a == null); foreach (var a in s_All.ToArray()) if (a.isActiveAndEnabled) a.Update(a.updateMode == AnimatorUpdateMode.UnscaledTime ? Time.unscaledDeltaTime : Time.deltaTime); }; }
        public Animator() { s_All.Add(this); }
    }

    public class Avatar : Object { }
}

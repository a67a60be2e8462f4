// Stand-in for UnityEngine.ParticleSystem (Unity particle module), with its module structs, MinMaxCurve/MinMaxGradient, Particle
// and the ParticleSystem* enums: play state and module settings kept; emitted particles are kept as emitted (not simulated).
namespace UnityEngine
{
    public enum ParticleSystemShapeType { Sphere = 0, Hemisphere = 2, Cone = 4, Box = 5, Mesh = 6, Circle = 10, Edge = 12, SingleSidedEdge = 12, MeshRenderer = 13, SkinnedMeshRenderer = 14, Rectangle = 18, Sprite = 19, SpriteRenderer = 20 }
    public enum ParticleSystemMeshShapeType { Vertex = 0, Edge = 1, Triangle = 2 }
    public enum ParticleSystemSimulationSpace { Local = 0, World = 1, Custom = 2 }
    public enum ParticleSystemStopBehavior { StopEmittingAndClear = 0, StopEmitting = 1 }
    public enum ParticleSystemStopAction { None = 0, Disable = 1, Destroy = 2, Callback = 3 }
    public enum ParticleSystemCurveMode { Constant = 0, Curve = 1, TwoCurves = 2, TwoConstants = 3 }
    public enum ParticleSystemGradientMode { Color = 0, Gradient = 1, TwoColors = 2, TwoGradients = 3, RandomColor = 4 }
    public enum ParticleSystemScalingMode { Hierarchy = 0, Local = 1, Shape = 2 }

    public sealed class ParticleSystem : Component
    {
        public struct MinMaxCurve
        {
            public ParticleSystemCurveMode mode;
            public float constant, constantMin, constantMax, curveMultiplier;
            public AnimationCurve curve, curveMin, curveMax;
            public MinMaxCurve(float constant) { this = default; this.constant = constantMax = constant; }
            public MinMaxCurve(float min, float max) { this = default; mode = ParticleSystemCurveMode.TwoConstants; constantMin = min; constantMax = max; }
            /// <summary>
            /// In Curve and TwoCurves modes this returns constant without reading the curves, while
            /// Unity evaluates those curves at time.
            /// </summary>
            public float Evaluate(float time) => mode == ParticleSystemCurveMode.TwoConstants ? constantMax : constant;
            public static implicit operator MinMaxCurve(float constant) => new MinMaxCurve(constant);
        }

        public struct MinMaxGradient
        {
            public ParticleSystemGradientMode mode;
            public Color color, colorMin, colorMax;
            public Gradient gradient, gradientMin, gradientMax;
            public MinMaxGradient(Color color) { this = default; this.color = colorMax = color; }
            public MinMaxGradient(Color min, Color max) { this = default; mode = ParticleSystemGradientMode.TwoColors; colorMin = min; colorMax = max; }
            public MinMaxGradient(Gradient gradient) { this = default; mode = ParticleSystemGradientMode.Gradient; this.gradient = gradient; }
            public Color Evaluate(float time) => mode == ParticleSystemGradientMode.Gradient && gradient != null ? gradient.Evaluate(time) : color;
            public static implicit operator MinMaxGradient(Color color) => new MinMaxGradient(color);
            public static implicit operator MinMaxGradient(Gradient gradient) => new MinMaxGradient(gradient);
        }

        public struct Particle
        {
            public Vector3 position { get; set; }
            public Vector3 velocity { get; set; }
            public Vector3 rotation3D { get; set; }
            public float rotation { get; set; }
            public float startSize { get; set; }
            public Vector3 startSize3D { get; set; }
            public Color32 startColor { get; set; }
            public float remainingLifetime { get; set; }
            public float startLifetime { get; set; }
            public uint randomSeed { get; set; }
        }

        public struct EmitParams
        {
            public Vector3 position { get; set; }
            public Vector3 velocity { get; set; }
            public float startSize { get; set; }
            public float startLifetime { get; set; }
            public Color32 startColor { get; set; }
        }

        [System.Serializable]
        internal sealed class Settings
        {
            public float duration = 5f, simulationSpeed = 1f, gravityModifierMultiplier;
            public bool loop = true, playOnAwake = true, prewarm;
            public MinMaxCurve startLifetime = 5f, startSpeed = 5f, startSize = 1f, startRotation = 0f, startDelay = 0f, gravityModifier = 0f;
            public MinMaxGradient startColor = new MinMaxGradient(Color.white);
            public int maxParticles = 1000;
            public ParticleSystemSimulationSpace simulationSpace;
            public ParticleSystemScalingMode scalingMode = ParticleSystemScalingMode.Local;
            public ParticleSystemStopAction stopAction;
            public Transform customSimulationSpace;
            public bool emissionEnabled = true;
            public MinMaxCurve rateOverTime = 10f, rateOverDistance = 0f;
            public bool shapeEnabled = true;
            public ParticleSystemShapeType shapeType = ParticleSystemShapeType.Cone;
            public ParticleSystemMeshShapeType meshShapeType;
            public Mesh mesh;
            public SpriteRenderer spriteRenderer;
            public Sprite sprite;
            public float radius = 1f, radiusThickness = 1f, angle = 25f, arc = 360f;
            public Vector3 position, rotation, scale = Vector3.one;
        }

        public struct MainModule
        {
            readonly Settings s;
            internal MainModule(Settings s) { this.s = s; }
            public float duration { get => s.duration; set => s.duration = value; }
            public bool loop { get => s.loop; set => s.loop = value; }
            public bool prewarm { get => s.prewarm; set => s.prewarm = value; }
            public bool playOnAwake { get => s.playOnAwake; set => s.playOnAwake = value; }
            public MinMaxCurve startDelay { get => s.startDelay; set => s.startDelay = value; }
            public MinMaxCurve startLifetime { get => s.startLifetime; set => s.startLifetime = value; }
            public MinMaxCurve startSpeed { get => s.startSpeed; set => s.startSpeed = value; }
            public MinMaxCurve startSize { get => s.startSize; set => s.startSize = value; }
            public MinMaxCurve startRotation { get => s.startRotation; set => s.startRotation = value; }
            public MinMaxCurve gravityModifier { get => s.gravityModifier; set => s.gravityModifier = value; }
            public MinMaxGradient startColor { get => s.startColor; set => s.startColor = value; }
            public int maxParticles { get => s.maxParticles; set => s.maxParticles = value; }
            public float simulationSpeed { get => s.simulationSpeed; set => s.simulationSpeed = value; }
            public ParticleSystemSimulationSpace simulationSpace { get => s.simulationSpace; set => s.simulationSpace = value; }
            public Transform customSimulationSpace { get => s.customSimulationSpace; set => s.customSimulationSpace = value; }
            public ParticleSystemScalingMode scalingMode { get => s.scalingMode; set => s.scalingMode = value; }
            public ParticleSystemStopAction stopAction { get => s.stopAction; set => s.stopAction = value; }
        }

        public struct EmissionModule
        {
            readonly Settings s;
            internal EmissionModule(Settings s) { this.s = s; }
            public bool enabled { get => s.emissionEnabled; set => s.emissionEnabled = value; }
            public MinMaxCurve rateOverTime { get => s.rateOverTime; set => s.rateOverTime = value; }
            /// <summary>
            /// The getter reads constant, and the setter replaces rateOverTime with a Constant-mode
            /// curve; Unity's multiplier only scales the curve and keeps its mode.
            /// </summary>
            public float rateOverTimeMultiplier { get => s.rateOverTime.constant; set => s.rateOverTime = value; }
            public MinMaxCurve rateOverDistance { get => s.rateOverDistance; set => s.rateOverDistance = value; }
        }

        public struct ShapeModule
        {
            readonly Settings s;
            internal ShapeModule(Settings s) { this.s = s; }
            public bool enabled { get => s.shapeEnabled; set => s.shapeEnabled = value; }
            public ParticleSystemShapeType shapeType { get => s.shapeType; set => s.shapeType = value; }
            public ParticleSystemMeshShapeType meshShapeType { get => s.meshShapeType; set => s.meshShapeType = value; }
            public Mesh mesh { get => s.mesh; set => s.mesh = value; }
            public SpriteRenderer spriteRenderer { get => s.spriteRenderer; set => s.spriteRenderer = value; }
            public Sprite sprite { get => s.sprite; set => s.sprite = value; }
            public float radius { get => s.radius; set => s.radius = value; }
            public float radiusThickness { get => s.radiusThickness; set => s.radiusThickness = value; }
            public float angle { get => s.angle; set => s.angle = value; }
            public float arc { get => s.arc; set => s.arc = value; }
            public Vector3 position { get => s.position; set => s.position = value; }
            public Vector3 rotation { get => s.rotation; set => s.rotation = value; }
            public Vector3 scale { get => s.scale; set => s.scale = value; }
        }

        readonly Settings _settings = new Settings();
        bool _playing, _paused;
        public MainModule main => new MainModule(_settings);
        public EmissionModule emission => new EmissionModule(_settings);
        public ShapeModule shape => new ShapeModule(_settings);
        public bool isPlaying => _playing && !_paused;
        public bool isEmitting => _playing && !_paused && _settings.emissionEnabled;
        public bool isStopped => !_playing;
        public bool isPaused => _paused;
        readonly System.Collections.Generic.List<Particle> _particles = new System.Collections.Generic.List<Particle>();
        public int particleCount => _particles.Count;
        public float time { get; set; }
        public uint randomSeed { get; set; }
        public bool useAutoRandomSeed { get; set; } = true;
        public float totalTime => time;

        ParticleSystem[] Tree(bool withChildren) => withChildren ? GetComponentsInChildren<ParticleSystem>() : new[] { this };
        public void Play() => Play(true);
        public void Play(bool withChildren) { foreach (var p in Tree(withChildren)) { p._playing = true; p._paused = false; } }
        public void Stop() => Stop(true);
        /// <summary>
        /// stopBehavior is ignored and particles are never cleared here, while Unity clears them
        /// for StopEmittingAndClear.
        /// </summary>
        public void Stop(bool withChildren, ParticleSystemStopBehavior stopBehavior = ParticleSystemStopBehavior.StopEmitting) { foreach (var p in Tree(withChildren)) { p._playing = false; p._paused = false; p.time = 0f; } }
        public void Pause(bool withChildren = true) { foreach (var p in Tree(withChildren)) p._paused = true; }
        public void Clear(bool withChildren = true) { foreach (var p in Tree(withChildren)) p._particles.Clear(); }
        public void Emit(int count) => Emit(default, count);
        /// <summary>
        /// Each particle gets only a position, with velocity, size, colour and lifetimes left zero,
        /// while Unity fills them from the main module's start values.
        /// </summary>
        public void Emit(EmitParams emitParams, int count) { for (int i = 0; i < count && _particles.Count < main.maxParticles; i++) _particles.Add(new Particle { position = emitParams.position }); }
        /// <summary>
        /// Only time moves; no particle is advanced, aged or emitted as in Unity's Simulate.
        /// </summary>
        public void Simulate(float t, bool withChildren = true, bool restart = true, bool fixedTimeStep = true) { time = restart ? t : time + t; }
        /// <summary>
        /// Only the playing flag counts, while Unity also returns true while particles from a
        /// stopped system are still alive.
        /// </summary>
        public bool IsAlive(bool withChildren = true) => _playing;
        public int GetParticles(Particle[] particles) => GetParticles(particles, particles.Length, 0);
        public int GetParticles(Particle[] particles, int size) => GetParticles(particles, size, 0);
        public int GetParticles(Particle[] particles, int size, int offset)
        {
            var n = System.Math.Max(0, System.Math.Min(System.Math.Min(size, particles.Length), _particles.Count - offset));
            _particles.CopyTo(offset, particles, 0, n);
            return n;
        }
        public void SetParticles(Particle[] particles) => SetParticles(particles, particles.Length);
        public void SetParticles(Particle[] particles, int size) { _particles.Clear(); _particles.AddRange(System.Linq.Enumerable.Take(particles, size)); }
    }
}

// Stand-in for the Unity player loop (Unity engine): runs frames (Time, Start/Update/LateUpdate/FixedUpdate, OnGUI for a click, coroutines, Invoke, deferred Destroy, scene loads, camera render events). Also holds the internal Lifecycle message dispatcher.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class PlayerLoopRunner
    {
        internal enum Phase { Immediate, Fixed, Update, EndOfFrame }
        sealed class InvokeEntry { public MonoBehaviour Target; public string Method; public float Time; public float Repeat; public bool Cancelled; }

        /// <summary>
        /// Every Frame advances the clock by this fixed step, unlike Unity, which measures real
        /// elapsed time. A run of frames therefore gives the same Time values on every run. With
        /// the default of 1/60, a timeScale of 1 and a maximumDeltaTime above the step, sixty
        /// frames move Time.time forward by about one second.
        /// </summary>
        public static float FrameStep { get; set; } = 1f / 60f;
        public static readonly List<Exception> Exceptions = new List<Exception>();
        public static event Action<Exception> ExceptionRaised;
        public static event Action BeforeUpdate;
        public static event Action AfterUpdate;
        public static event Action AfterLateUpdate;

        internal static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        static readonly List<InvokeEntry> s_Invokes = new List<InvokeEntry>();
        static readonly List<Object> s_DestroyQueue = new List<Object>();
        static readonly List<(Object obj, float time)> s_DelayedDestroy = new List<(Object, float)>();
        static readonly List<Component> s_Pending = new List<Component>();
        static readonly List<ScriptableObject> s_PendingAssets = new List<ScriptableObject>();
        static int s_Suspend, s_Seq;

        public static bool Suspended => s_Suspend > 0;
        /// <summary>
        /// While a build is open, components added to active objects are queued instead of being
        /// awoken at once. Unity's AddComponent runs Awake and OnEnable immediately. Only the
        /// outermost EndBuild drains the queues: it initializes the queued ScriptableObjects first,
        /// then activates the queued components whose object is still active in the hierarchy.
        /// </summary>
        public static void BeginBuild() => s_Suspend++;
        public static void EndBuild()
        {
            if (s_Suspend == 0 || --s_Suspend > 0) return;
            var assets = s_PendingAssets.ToArray(); s_PendingAssets.Clear();
            foreach (var a in assets) if (Object.IsAlive(a)) a.Initialize();
            var pending = s_Pending.ToArray(); s_Pending.Clear();
            foreach (var c in pending) if (Object.IsAlive(c) && c.m_GameObject != null && c.m_GameObject.activeInHierarchy) Lifecycle.Activate(c);
        }
        public static void Build(Action build) { BeginBuild(); try { build(); } finally { EndBuild(); } }
        internal static void AddPendingAsset(ScriptableObject so) => s_PendingAssets.Add(so);
        internal static void AddPending(Component c) { if (!s_Pending.Contains(c)) s_Pending.Add(c); }

        public static GameObject NewPrefab(string name, params Type[] components)
        {
            var go = new GameObject(name, components != null && components.Contains(typeof(RectTransform)), true);
            if (components != null) foreach (var t in components) if (t != typeof(Transform) && t != typeof(RectTransform)) go.AddComponent(t);
            return go;
        }
        public static void MakeAsset(GameObject go)
        {
            if (go.transform.parent != null) go.transform.SetParent(null, false);
            if (go.activeInHierarchy && !Suspended) go.PropagateActive(false);
            go.m_Scene?.m_Roots.Remove(go); go.m_Scene = null; go.m_IsAsset = true;
        }

        internal static void Report(Exception e)
        {
            while (e is TargetInvocationException t && t.InnerException != null) e = t.InnerException;
            Exceptions.Add(e);
            Debug.LogException(e);
            ExceptionRaised?.Invoke(e);
        }

        internal static void Register(MonoBehaviour mb)
        {
            mb.m_Order = Lifecycle.ExecutionOrder(mb.GetType());
            int i = s_Behaviours.Count;
            while (i > 0 && s_Behaviours[i - 1].m_Order > mb.m_Order) i--;
            s_Behaviours.Insert(i, mb);
        }
        internal static void Unregister(MonoBehaviour mb) => s_Behaviours.Remove(mb);

        internal static void QueueDestroy(Object o) => s_DestroyQueue.Add(o);
        internal static void QueueDestroyAfter(Object o, float time) => s_DelayedDestroy.Add((o, time));

        internal static void AddInvoke(MonoBehaviour mb, string method, float time, float repeat) => s_Invokes.Add(new InvokeEntry { Target = mb, Method = method, Time = Time.time + Math.Max(0f, time), Repeat = repeat });
        internal static void CancelInvoke(MonoBehaviour mb, string method) { foreach (var e in s_Invokes) if (e.Target == (object)mb && (method == null || e.Method == method)) e.Cancelled = true; s_Invokes.RemoveAll(e => e.Cancelled); }
        internal static bool IsInvoking(MonoBehaviour mb, string method) => s_Invokes.Any(e => !e.Cancelled && e.Target == (object)mb && (method == null || e.Method == method));

        static void Each(MonoBehaviour[] snapshot, Func<MonoBehaviour, bool> when, string message)
        {
            foreach (var mb in snapshot) if (!mb.m_Destroyed && when(mb) && mb.isActiveAndEnabled) Lifecycle.Call(mb, message);
        }
        static void StepCoroutines(Phase phase)
        {
            foreach (var co in s_Coroutines.ToArray()) if (co.IsReady(phase)) co.Step(phase);
            s_Coroutines.RemoveAll(c => c.m_Done);
        }

        public static void Frame()
        {
            UnitySynchronizationContext.Install();
            var step = FrameStep;
            Time.frameCount++;
            Time.unscaledDeltaTime = step;
            Time.unscaledTime += step;
            Time.deltaTime = Math.Min(step, Time.maximumDeltaTime) * Time.timeScale;
            Time.time += Time.deltaTime;
            SceneManager.ProcessPending();

            var frameDelta = Time.deltaTime;
            while (Time.fixedDeltaTime > 0 && Time.fixedTime + Time.fixedDeltaTime <= Time.time + 1e-6f)
            {
                Time.fixedTime += Time.fixedDeltaTime; Time.fixedUnscaledTime += Time.fixedDeltaTime;
                Time.inFixedTimeStep = true; Time.deltaTime = Time.fixedDeltaTime;
                Each(s_Behaviours.ToArray(), mb => mb.m_Started, "FixedUpdate");
                Rigidbody2D.Step(Time.fixedDeltaTime);
                StepCoroutines(Phase.Fixed);
                Time.inFixedTimeStep = false; Time.deltaTime = frameDelta;
            }

            // Start runs here, after the fixed-step loop, and FixedUpdate only reaches behaviours
            // that have started. A behaviour therefore gets no FixedUpdate in the frame it starts,
            // unlike Unity, which calls Start before a script's first FixedUpdate.
            foreach (var mb in s_Behaviours.ToArray())
                if (!mb.m_Started && !mb.m_Destroyed && mb.isActiveAndEnabled) { mb.m_Started = true; Lifecycle.CallStart(mb); }

            UnitySynchronizationContext.s_Main.ExecuteTasks();
            BeforeUpdate?.Invoke();
            var snapshot = s_Behaviours.ToArray();
            Each(snapshot, mb => mb.m_Started, "Update");
            RunInvokes();
            StepCoroutines(Phase.Update);
            AfterUpdate?.Invoke();
            Each(s_Behaviours.ToArray(), mb => mb.m_Started, "LateUpdate");
            AfterLateUpdate?.Invoke();
            // Rendering: each enabled camera's begin/end events (nothing is drawn).
            foreach (var camera in Camera.allCameras)
                try { Rendering.RenderPipelineManager.RaiseBeginCamera(camera); Rendering.RenderPipelineManager.RaiseEndCamera(camera); } catch (Exception e) { Report(e); }
            // IMGUI: OnGUI runs for the player's click only (nothing is drawn, so there are no layout or repaint passes).
            if (GUI.s_Click != null) { Each(s_Behaviours.ToArray(), mb => mb.m_Started, "OnGUI"); GUI.s_Click = null; }
            StepCoroutines(Phase.EndOfFrame);
            // Queued destroys are carried out only here, after the camera events, OnGUI and the
            // end-of-frame coroutines. Unity finishes destruction after the Update loop but before
            // rendering.
            FlushDestroy();
        }

        static void RunInvokes()
        {
            foreach (var e in s_Invokes.ToArray())
            {
                if (e.Cancelled || Time.time < e.Time) continue;
                if (!Object.IsAlive(e.Target)) { e.Cancelled = true; continue; }
                if (e.Repeat > 0f) e.Time += e.Repeat; else e.Cancelled = true;
                if (e.Repeat > 0f && !e.Target.isActiveAndEnabled) continue;
                if (!Lifecycle.SendMessage(e.Target, e.Method, null)) Debug.LogError($"Trying to Invoke method: {e.Target.GetType().Name}.{e.Method} couldn't be called.");
            }
            s_Invokes.RemoveAll(e => e.Cancelled);
        }

        public static void FlushDestroy()
        {
            for (int i = s_DelayedDestroy.Count - 1; i >= 0; i--)
                if (Time.time >= s_DelayedDestroy[i].time) { var o = s_DelayedDestroy[i].obj; s_DelayedDestroy.RemoveAt(i); if (Object.IsAlive(o)) s_DestroyQueue.Add(o); }
            while (s_DestroyQueue.Count > 0)
            {
                var batch = s_DestroyQueue.ToArray(); s_DestroyQueue.Clear();
                foreach (var o in batch) if (Object.IsAlive(o)) o.DestroyNow();
            }
        }

        public static void RunInitializeMethods(RuntimeInitializeLoadType loadType, params Assembly[] assemblies)
        {
            UnitySynchronizationContext.Install();
            foreach (var a in assemblies)
            {
                Type[] types; try { types = a.GetTypes(); } catch (ReflectionTypeLoadException e) { types = e.Types.Where(t => t != null).ToArray(); }
                foreach (var t in types)
                    foreach (var m in t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        var attr = m.GetCustomAttribute<RuntimeInitializeOnLoadMethodAttribute>();
                        if (attr == null || attr.loadType != loadType || m.GetParameters().Length != 0 || m.ContainsGenericParameters) continue;
                        try { m.Invoke(null, null); } catch (Exception e) { Report(e); }
                    }
            }
        }

        public static void FlushSceneLoads() => SceneManager.ProcessPending();

        public static void Boot(string firstScene, params Assembly[] assemblies)
        {
            foreach (var t in new[] { RuntimeInitializeLoadType.SubsystemRegistration, RuntimeInitializeLoadType.AfterAssembliesLoaded, RuntimeInitializeLoadType.BeforeSplashScreen, RuntimeInitializeLoadType.BeforeSceneLoad })
                RunInitializeMethods(t, assemblies);
            if (!string.IsNullOrEmpty(firstScene)) { SceneManager.LoadScene(firstScene); FlushSceneLoads(); }
            RunInitializeMethods(RuntimeInitializeLoadType.AfterSceneLoad, assemblies);
        }

        public static void RunFrames(int n) { for (int i = 0; i < n; i++) Frame(); }
        public static void RunSeconds(float seconds) { var end = Time.unscaledTime + seconds; while (Time.unscaledTime < end - 1e-6f) Frame(); }
        public static bool RunUntil(Func<bool> condition, int maxFrames = 10000)
        {
            for (int i = 0; i < maxFrames; i++) { if (condition()) return true; Frame(); }
            return condition();
        }

        public static void Reset()
        {
            UnitySynchronizationContext.Install();
            // Again while roots remain: a component's OnDisable/OnDestroy may hand a child back to the scene root (a carried object let go).
            for (int pass = 0; pass < 8 && SceneManager.AllLoaded(true).Any(s => s.m_Roots.Any(Object.IsAlive)); pass++)
                foreach (var s in SceneManager.AllLoaded(true).ToArray()) foreach (var r in s.m_Roots.ToArray()) if (Object.IsAlive(r)) r.DestroyNow();
            s_Behaviours.Clear(); s_Coroutines.Clear(); s_Invokes.Clear(); s_DestroyQueue.Clear(); s_DelayedDestroy.Clear(); s_Pending.Clear(); s_PendingAssets.Clear();
            s_Suspend = 0; Exceptions.Clear();
            Time.Reset();
            SceneManager.Reset();
            Application.ResetQuit();
            Input.Reset();
            GUI.s_Click = null;
            UnitySynchronizationContext.s_Main.Clear();
        }
    }

    internal static class Lifecycle
    {
        static readonly ConcurrentDictionary<(Type, string, int), MethodInfo> s_Methods = new ConcurrentDictionary<(Type, string, int), MethodInfo>();
        static readonly ConcurrentDictionary<Type, int> s_Order = new ConcurrentDictionary<Type, int>();

        internal static int ExecutionOrder(Type t) => s_Order.GetOrAdd(t, x => x.GetCustomAttribute<DefaultExecutionOrder>(true)?.order ?? 0);

        internal static MethodInfo FindMethod(Type type, string name, int args = 0) => s_Methods.GetOrAdd((type, name, args), k =>
        {
            for (var t = k.Item1; t != null && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject) && t != typeof(Object); t = t.BaseType)
                foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == k.Item2 && m.GetParameters().Length == k.Item3 && !m.IsGenericMethodDefinition) return m;
            return null;
        });

        internal static object Call(object target, string name)
        {
            var m = FindMethod(target.GetType(), name);
            if (m == null) return null;
            try { return m.Invoke(target, null); }
            catch (Exception e) { PlayerLoopRunner.Report(e); return null; }
        }
        internal static void CallStart(MonoBehaviour mb)
        {
            if (Call(mb, "Start") is IEnumerator e && mb.isActiveAndEnabled) mb.StartCoroutine(e);
        }
        internal static bool SendMessage(MonoBehaviour mb, string name, object value)
        {
            var m = FindMethod(mb.GetType(), name, 1);
            if (m != null && (value == null ? !m.GetParameters()[0].ParameterType.IsValueType : m.GetParameters()[0].ParameterType.IsInstanceOfType(value)))
            {
                try { m.Invoke(mb, new[] { value }); } catch (Exception e) { PlayerLoopRunner.Report(e); }
                return true;
            }
            m = FindMethod(mb.GetType(), name, 0);
            if (m == null) return false;
            try { var r = m.Invoke(mb, null); if (r is IEnumerator en && mb.isActiveAndEnabled) mb.StartCoroutine(en); } catch (Exception e) { PlayerLoopRunner.Report(e); }
            return true;
        }

        internal static void Added(Component c)
        {
            if (PlayerLoopRunner.Suspended) { PlayerLoopRunner.AddPending(c); return; }
            if (c.m_GameObject.activeInHierarchy) Activate(c);
        }
        internal static void Activate(Component c)
        {
            if (c.m_Destroyed) return;
            if (PlayerLoopRunner.Suspended) { PlayerLoopRunner.AddPending(c); return; }
            if (!c.m_Awoken)
            {
                c.m_Awoken = true;
                if (c is MonoBehaviour mb) { PlayerLoopRunner.Register(mb); Call(mb, "Awake"); }
                if (c.m_Destroyed || !c.m_GameObject.activeInHierarchy) return;
            }
            if (c is Behaviour b && b.m_Enabled && !b.m_EnabledCalled) Enable(b);
        }
        internal static void Enable(Behaviour b)
        {
            if (b.m_EnabledCalled) return;
            b.m_EnabledCalled = true;
            if (b is MonoBehaviour) Call(b, "OnEnable");
        }
        internal static void Disable(Behaviour b)
        {
            if (!b.m_EnabledCalled) return;
            b.m_EnabledCalled = false;
            if (b is MonoBehaviour) Call(b, "OnDisable");
        }
        internal static void Deactivate(Component c)
        {
            if (c is Behaviour b) Disable(b);
            if (c is MonoBehaviour mb) mb.StopAllCoroutines();
        }
        internal static void Destroying(Component c)
        {
            if (c is Behaviour b) Disable(b);
            if (c is MonoBehaviour mb)
            {
                mb.StopAllCoroutines();
                PlayerLoopRunner.CancelInvoke(mb, null);
                if (mb.m_Awoken) Call(mb, "OnDestroy");
                mb.CancelDestroyToken();
                PlayerLoopRunner.Unregister(mb);
            }
        }
        internal static void ParentChanged(Transform t, Transform oldParent)
        {
            // While a build is open, OnTransformParentChanged and OnTransformChildrenChanged are
            // dropped and never sent later. Unity sends them on every reparenting.
            if (PlayerLoopRunner.Suspended) return;
            foreach (var c in t.m_GameObject.m_Components.ToArray()) if (c is MonoBehaviour mb && mb.m_Awoken) Call(mb, "OnTransformParentChanged");
            foreach (var p in new[] { oldParent, t.m_Parent }) ChildrenChanged(p);
        }
        internal static void ChildrenChanged(Transform p)
        {
            if (p != null && !PlayerLoopRunner.Suspended) foreach (var c in p.m_GameObject.m_Components.ToArray()) if (c is MonoBehaviour mb && mb.m_Awoken) Call(mb, "OnTransformChildrenChanged");
        }
    }
}

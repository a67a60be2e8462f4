// Stand-in for PixelCrushers.DialogueSystem.Sequencer (Dialogue System): parses sequences and runs their commands, built-in or SequencerCommand<Name> classes found by name.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using PixelCrushers.DialogueSystem.SequencerCommands;
using UnityEngine;

namespace PixelCrushers.DialogueSystem
{
    public delegate void FinishedSequenceDelegate();

    public class Sequencer : MonoBehaviour
    {
        class QueuedCommand
        {
            public string name;
            public string[] parameters;
            public float startTime;
            public string waitMessage;
            public string endMessage;
            public float endTime = -1;
        }

        static readonly List<Sequencer> s_sequencers = new List<Sequencer>();
        static readonly Dictionary<string, Type> s_commandTypes = new Dictionary<string, Type>();

        readonly List<QueuedCommand> m_queued = new List<QueuedCommand>();
        readonly List<QueuedCommand> m_timed = new List<QueuedCommand>();
        readonly Dictionary<SequencerCommand, string> m_active = new Dictionary<SequencerCommand, string>();
        float m_startTime;
        int m_startFrame = -1;
        int m_generation;

        public Transform speaker { get; set; }
        public Transform listener { get; set; }
        public bool isPlaying { get; private set; }
        public event FinishedSequenceDelegate FinishedSequenceHandler;

        static float now => Time.unscaledTime;

        void OnEnable() { if (!s_sequencers.Contains(this)) s_sequencers.Add(this); }
        void OnDestroy() => s_sequencers.Remove(this);

        public static void Message(string message)
        {
            foreach (var s in s_sequencers.ToArray()) if (s != null) s.OnSequencerMessage(message);
        }

        public void OnSequencerMessage(string message)
        {
            if (string.IsNullOrEmpty(message)) return;
            var generation = m_generation;
            foreach (var q in m_queued.ToArray())
                if (q.waitMessage == message && generation == m_generation && m_queued.Remove(q)) Activate(q);
            CheckFinished();
        }

        public void PlaySequence(string sequence) => PlaySequence(sequence, speaker, listener);

        public void PlaySequence(string sequence, Transform speaker, Transform listener, bool informParticipants = false, bool destroyWhenDone = false, bool delayOneFrame = false)
        {
            if (!s_sequencers.Contains(this)) s_sequencers.Add(this);
            this.speaker = speaker;
            this.listener = listener;
            isPlaying = true;
            m_startTime = now;
            m_startFrame = delayOneFrame ? Time.frameCount : -1;
            foreach (var q in Parse(sequence)) m_queued.Add(q);
            Run();
            CheckFinished();
        }

        void Update()
        {
            if (!isPlaying || DialogueManager.isPaused) return;
            Run();
            CheckFinished();
        }

        void Run()
        {
            var generation = m_generation;
            foreach (var q in m_queued.ToArray())
                if (q.waitMessage == null && now - m_startTime >= q.startTime && generation == m_generation && m_queued.Remove(q)) Activate(q);
            foreach (var t in m_timed.ToArray())
                if (now >= t.endTime && generation == m_generation && m_timed.Remove(t)) Message(t.endMessage);
        }

        void CheckFinished()
        {
            // With delayOneFrame the sequence's end is seen no earlier than the next frame's Update (its commands still start at once).
            if (!isPlaying || m_queued.Count > 0 || m_timed.Count > 0 || m_active.Count > 0 || Time.frameCount == m_startFrame) return;
            isPlaying = false;
            FinishedSequenceHandler?.Invoke();
        }

        public void Stop()
        {
            m_generation++;
            m_queued.Clear();
            m_timed.Clear();
            foreach (var c in new List<SequencerCommand>(m_active.Keys)) if (c != null) Destroy(c);
            m_active.Clear();
            isPlaying = false;
        }

        internal void OnCommandStopped(SequencerCommand command)
        {
            if (!m_active.TryGetValue(command, out var endMessage)) return;
            m_active.Remove(command);
            if (!string.IsNullOrEmpty(endMessage)) Message(endMessage);
            CheckFinished();
        }

        void Activate(QueuedCommand q)
        {
            if (HandleBuiltIn(q)) return;
            var type = FindCommandType(q.name);
            if (type == null)
            {
                Debug.LogWarning($"Dialogue System: Can't find any built-in sequencer command named {q.name}() or a sequencer command component named SequencerCommand{q.name}()");
                if (!string.IsNullOrEmpty(q.endMessage)) Message(q.endMessage);
                return;
            }
            SequencerCommand.s_pending = new SequencerCommand.Setup { sequencer = this, speaker = speaker, listener = listener, parameters = q.parameters, endMessage = q.endMessage };
            SequencerCommand command;
            var generation = m_generation;
            try { command = gameObject.AddComponent(type) as SequencerCommand; }
            finally { SequencerCommand.s_pending = null; }
            if (command == null || generation != m_generation) return;
            if (command.isPlaying) m_active[command] = q.endMessage;
            else if (!string.IsNullOrEmpty(q.endMessage)) Message(q.endMessage);
        }

        static Type FindCommandType(string name)
        {
            if (s_commandTypes.TryGetValue(name, out var cached)) return cached;
            Type found = null;
            foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type[] types;
                try { types = assembly.GetTypes(); }
                catch (System.Reflection.ReflectionTypeLoadException e) { types = e.Types; }
                foreach (var t in types)
                    if (t != null && t.Name == "SequencerCommand" + name && typeof(SequencerCommand).IsAssignableFrom(t) && !t.IsAbstract)
                    {
                        found = t;
                        break;
                    }
                if (found != null) break;
            }
            if (found != null) s_commandTypes[name] = found;
            return found;
        }

        bool HandleBuiltIn(QueuedCommand q)
        {
            string P(int i) => i < q.parameters.Length ? q.parameters[i] : null;
            // Only these few commands are built in here, whereas the Dialogue System's Sequencer
            // handles many more internally, such as Camera and Audio; here any other command needs
            // a SequencerCommand class.
            switch (q.name)
            {
                case "None":
                    break;
                case "Delay":
                    var seconds = float.TryParse(P(0), NumberStyles.Float, CultureInfo.InvariantCulture, out var d) ? d : 0;
                    m_timed.Add(new QueuedCommand { name = q.name, endTime = now + seconds, endMessage = q.endMessage });
                    return true;
                case "Continue":
                    DialogueManager.instance?.OnConversationContinueAll();
                    break;
                case "SetActive":
                    var go = SequencerTools.FindSpecifier(P(0));
                    // Any second argument other than "false" makes the object active, so "flip",
                    // which the Dialogue System's SetActive uses to toggle the current state,
                    // turns it on here.
                    if (go != null) go.SetActive(!string.Equals(P(1), "false", StringComparison.OrdinalIgnoreCase));
                    break;
                case "SendMessage":
                    var subject = SequencerTools.GetSubject(P(2), speaker, listener, speaker);
                    if (subject != null) subject.gameObject.SendMessage(P(0), P(1), SendMessageOptions.DontRequireReceiver);
                    break;
                default:
                    return false;
            }
            if (!string.IsNullOrEmpty(q.endMessage)) Message(q.endMessage);
            return true;
        }

        // "Name(a, b)@1.5->Message(X); required Other()@Message(Y)"
        static List<QueuedCommand> Parse(string sequence)
        {
            var result = new List<QueuedCommand>();
            if (string.IsNullOrWhiteSpace(sequence)) return result;
            foreach (var raw in SplitTopLevel(sequence, ';'))
            {
                var s = raw.Trim();
                if (s.Length == 0 || s.StartsWith("//")) continue;
                // The "required" keyword is only stripped, so Stop later drops such a command like
                // any other, whereas in the Dialogue System a required command still runs when its
                // sequence is stopped early.
                if (s.StartsWith("required ")) s = s.Substring(9).Trim();
                var open = s.IndexOf('(');
                var close = FindClose(s, open);
                if (open < 0 || close < 0) continue;
                var q = new QueuedCommand { name = s.Substring(0, open).Trim() };
                var args = s.Substring(open + 1, close - open - 1);
                var list = new List<string>();
                if (args.Trim().Length > 0)
                    foreach (var a in SplitTopLevel(args, ',')) list.Add(a.Trim().Trim('"'));
                q.parameters = list.ToArray();
                var rest = s.Substring(close + 1).Trim();
                var arrow = rest.IndexOf("->Message(", StringComparison.Ordinal);
                if (arrow >= 0)
                {
                    var m = rest.Substring(arrow + 10);
                    q.endMessage = m.Substring(0, Math.Max(0, m.IndexOf(')'))).Trim();
                    rest = rest.Substring(0, arrow).Trim();
                }
                if (rest.StartsWith("@Message(", StringComparison.Ordinal))
                    q.waitMessage = rest.Substring(9, Math.Max(0, rest.IndexOf(')') - 9)).Trim();
                else if (rest.StartsWith("@"))
                    float.TryParse(rest.Substring(1), NumberStyles.Float, CultureInfo.InvariantCulture, out q.startTime);
                result.Add(q);
            }
            return result;
        }

        static int FindClose(string s, int open)
        {
            if (open < 0) return -1;
            int depth = 0;
            bool quoted = false;
            for (int i = open; i < s.Length; i++)
            {
                if (s[i] == '"') quoted = !quoted;
                else if (quoted) continue;
                else if (s[i] == '(') depth++;
                else if (s[i] == ')' && --depth == 0) return i;
            }
            return -1;
        }

        static List<string> SplitTopLevel(string s, char separator)
        {
            var parts = new List<string>();
            var sb = new StringBuilder();
            int depth = 0;
            bool quoted = false;
            foreach (var c in s)
            {
                if (c == '"') quoted = !quoted;
                if (!quoted && c == '(') depth++;
                if (!quoted && c == ')') depth--;
                if (c == separator && depth == 0 && !quoted)
                {
                    parts.Add(sb.ToString());
                    sb.Clear();
                }
                else sb.Append(c);
            }
            parts.Add(sb.ToString());
            return parts;
        }
    }
}

// Stand-in for PixelCrushers.DialogueSystem.SequencerCommands.SequencerCommand (Dialogue System): base of sequencer commands, added as components and run by the Unity lifecycle.
using System;
using System.Globalization;
using UnityEngine;

namespace PixelCrushers.DialogueSystem.SequencerCommands
{
    public abstract class SequencerCommand : MonoBehaviour
    {
        internal class Setup
        {
            public Sequencer sequencer;
            public Transform speaker;
            public Transform listener;
            public string[] parameters;
            public string endMessage;
        }

        // Set by the Sequencer just before AddComponent, so the parameters are there in Awake.
        [ThreadStatic] internal static Setup s_pending;

        protected Sequencer sequencer { get; private set; }
        protected Transform speaker { get; private set; }
        protected Transform listener { get; private set; }
        protected string[] parameters { get; private set; } = new string[0];
        protected string endMessage { get; private set; }
        public bool isPlaying { get; private set; } = true;

        protected SequencerCommand()
        {
            if (s_pending == null) return;
            Initialize(s_pending.sequencer, s_pending.speaker, s_pending.listener, s_pending.parameters, s_pending.endMessage);
            s_pending = null;
        }

        public void Initialize(Sequencer sequencer, Transform speaker, Transform listener, string[] parameters, string endMessage = null)
        {
            this.sequencer = sequencer;
            this.speaker = speaker;
            this.listener = listener;
            this.parameters = parameters ?? new string[0];
            this.endMessage = endMessage;
        }

        protected string GetParameters() => string.Join(",", parameters);

        protected string GetParameter(int i, string defaultValue = null) =>
            parameters != null && i >= 0 && i < parameters.Length ? parameters[i] : defaultValue;

        protected T GetParameterAs<T>(int i, T defaultValue)
        {
            var p = GetParameter(i);
            if (p == null) return defaultValue;
            try
            {
                if (typeof(T).IsEnum) return (T)Enum.Parse(typeof(T), p, true);
                return (T)Convert.ChangeType(p, typeof(T), CultureInfo.InvariantCulture);
            }
            catch (Exception) { return defaultValue; }
        }

        protected int GetParameterAsInt(int i, int defaultValue = 0) =>
            int.TryParse(GetParameter(i), NumberStyles.Integer, CultureInfo.InvariantCulture, out var v) ? v : defaultValue;

        protected float GetParameterAsFloat(int i, float defaultValue = 0) =>
            float.TryParse(GetParameter(i), NumberStyles.Float, CultureInfo.InvariantCulture, out var v) ? v : defaultValue;

        protected bool GetParameterAsBool(int i, bool defaultValue = false) =>
            bool.TryParse(GetParameter(i), out var v) ? v : defaultValue;

        protected Transform GetSubject(string specifier, Transform defaultSubject = null) =>
            SequencerTools.GetSubject(specifier, speaker, listener, defaultSubject);

        protected Transform GetSubject(int i, Transform defaultSubject = null) => GetSubject(GetParameter(i), defaultSubject);

        /// <summary>
        /// This always reports audio as unmuted, whereas the Dialogue System's version can report
        /// it as muted.
        /// </summary>
        protected bool IsAudioMuted() => false;

        protected void Stop()
        {
            if (!isPlaying) return;
            isPlaying = false;
            sequencer?.OnCommandStopped(this);
            Destroy(this);
        }
    }
}

// Stand-in for PixelCrushers.MessageSystem (Pixel Crushers common): a message bus of listeners keyed by message and parameter.
using System;
using System.Collections.Generic;

namespace PixelCrushers
{
    public static class MessageSystem
    {
        class Listener
        {
            public IMessageHandler handler;
            public string message;
            public string parameter;
        }

        static readonly List<Listener> s_listeners = new List<Listener>();
        static int s_sending;
        static readonly List<Listener> s_removed = new List<Listener>();

        public static void AddListener(IMessageHandler listener, string message, string parameter)
        {
            if (listener == null || string.IsNullOrEmpty(message)) return;
            parameter ??= string.Empty;
            if (s_listeners.Exists(x => x.handler == listener && x.message == message && x.parameter == parameter && !s_removed.Contains(x))) return;
            s_listeners.Add(new Listener { handler = listener, message = message, parameter = parameter });
        }

        public static void RemoveListener(IMessageHandler listener, string message, string parameter)
        {
            parameter ??= string.Empty;
            Remove(x => x.handler == listener && x.message == message && x.parameter == parameter);
        }

        public static void RemoveListener(IMessageHandler listener) => Remove(x => x.handler == listener);

        static void Remove(Predicate<Listener> match)
        {
            if (s_sending > 0) s_removed.AddRange(s_listeners.FindAll(match));
            else s_listeners.RemoveAll(match);
        }

        public static void SendMessageWithTarget(object sender, object target, string message, string parameter, params object[] values)
        {
            if (string.IsNullOrEmpty(message)) return;
            parameter ??= string.Empty;
            var args = new MessageArgs(sender, target, message, parameter, values);
            s_sending++;
            try
            {
                foreach (var listener in s_listeners.ToArray())
                {
                    if (s_removed.Contains(listener) || listener.message != message) continue;
                    if (listener.handler is UnityEngine.Object o && o == null)
                    {
                        s_removed.Add(listener);
                        continue;
                    }
                    if (!string.IsNullOrEmpty(listener.parameter) && listener.parameter != parameter) continue;
                    if (target != null && !IsTarget(listener.handler, target)) continue;
                    try { listener.handler.OnMessage(args); }
                    catch (Exception e) { UnityEngine.Debug.LogException(e); }
                }
            }
            finally
            {
                if (--s_sending == 0)
                {
                    s_listeners.RemoveAll(s_removed.Contains);
                    s_removed.Clear();
                }
            }
        }

        static bool IsTarget(IMessageHandler handler, object target)
        {
            if (ReferenceEquals(handler, target)) return true;
            if (handler is UnityEngine.Component c)
            {
                if (target is UnityEngine.GameObject go) return c.gameObject == go;
                if (target is UnityEngine.Component tc) return c.gameObject == tc.gameObject;
                if (target is string s) return c.name == s;
            }
            return false;
        }

        public static void SendMessage(object sender, string message, string parameter, params object[] values) =>
            SendMessageWithTarget(sender, null, message, parameter, values);

        // "Message:Parameter:Value1:Value2..." as one string.
        public static void SendCompositeMessage(object sender, string message)
        {
            if (string.IsNullOrEmpty(message)) return;
            var parts = message.Split(':');
            var values = new object[Math.Max(0, parts.Length - 2)];
            for (int i = 2; i < parts.Length; i++) values[i - 2] = parts[i];
            SendMessage(sender, parts[0], parts.Length > 1 ? parts[1] : string.Empty, values);
        }
    }
}

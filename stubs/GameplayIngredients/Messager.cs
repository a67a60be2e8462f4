// Stand-in for GameplayIngredients.Messager (GameplayIngredients): named messages sent to the handlers registered for them.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GameplayIngredients
{
    public static class Messager
    {
        public delegate void Message(GameObject instigator = null);

        static readonly Dictionary<string, List<Message>> m_RegisteredMessages = new Dictionary<string, List<Message>>();

        public static void RegisterMessage(string eventName, Message message)
        {
            if (!m_RegisteredMessages.TryGetValue(eventName, out var list)) m_RegisteredMessages[eventName] = list = new List<Message>();
            if (!list.Contains(message)) list.Add(message);
        }

        public static void RemoveMessage(string eventName, Message message)
        {
            if (m_RegisteredMessages.TryGetValue(eventName, out var list)) list.Remove(message);
        }

        public static void Send(string eventName, GameObject instigator = null)
        {
            if (eventName == null || !m_RegisteredMessages.TryGetValue(eventName, out var list)) return;
            foreach (var message in list.ToArray())
            {
                // One throwing handler is logged and the rest still run; GameplayIngredients wraps
                // the whole loop, so its first exception ends the send.
                try { message(instigator); }
                catch (Exception e)
                {
                    Debug.LogError($"Messager: exception while sending '{eventName}': {e}");
                }
            }
        }
    }
}

using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace TalviNex
{
    /// <summary>
    /// Sends named events from this object: to its own responses set up in the inspector, then to the game-wide
    /// EventTriggerManager.
    /// </summary>
    public class EventNotifier : MonoBehaviour
    {
        [Serializable]
        private class Response
        {
            public string EventName;
            public UnityEvent OnNotified = new UnityEvent();
        }

        [SerializeField] private List<Response> _responses = new List<Response>();

        public void Notify(string eventName)
        {
            foreach (var response in _responses)
            {
                if (response != null && response.EventName == eventName)
                    response.OnNotified?.Invoke();
            }

            EventTriggerManager.Notify(eventName);
        }
    }
}

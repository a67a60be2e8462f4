// Stand-in for PlayFab.EventsModels (PlayFab SDK): the event write models EventContents, EntityKey, WriteEventsRequest and WriteEventsResponse; this file holds the family.
using System;
using System.Collections.Generic;

namespace PlayFab.EventsModels
{
    [Serializable]
    public class EntityKey
    {
        public string Id;
        public string Type;
    }

    [Serializable]
    public class EventContents
    {
        public Dictionary<string, string> CustomTags;
        public EntityKey Entity;
        public string EventNamespace;
        public string Name;
        public string OriginalId;
        public DateTime? OriginalTimestamp;
        public object Payload;
        public string PayloadJSON;
    }

    [Serializable]
    public class WriteEventsRequest
    {
        public Dictionary<string, string> CustomTags;
        public List<EventContents> Events;
    }

    [Serializable]
    public class WriteEventsResponse
    {
        public List<string> AssignedEventIds;
    }
}

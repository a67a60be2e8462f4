// Stand-in for PlayFab.PlayFabEventsAPI (PlayFab SDK): no server is reached; the events handed to it are recorded in Written and each gets an id.
using System;
using System.Collections.Generic;
using PlayFab.EventsModels;

namespace PlayFab
{
    public static class PlayFabEventsAPI
    {
        public static readonly List<EventContents> Written = new List<EventContents>();

        /// <summary>
        /// The result callback runs before the call returns, and errorCallback is never used. The
        /// PlayFab SDK instead answers later, once its web request completes.
        /// </summary>
        public static void WriteTelemetryEvents(WriteEventsRequest request, Action<WriteEventsResponse> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null) =>
            Write(request, resultCallback);

        public static void WriteEvents(WriteEventsRequest request, Action<WriteEventsResponse> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null) =>
            Write(request, resultCallback);

        static void Write(WriteEventsRequest request, Action<WriteEventsResponse> resultCallback)
        {
            var ids = new List<string>();
            lock (Written)
            {
                foreach (var e in request?.Events ?? new List<EventContents>())
                {
                    Written.Add(e);
                    ids.Add(Written.Count.ToString());
                }
            }
            resultCallback?.Invoke(new WriteEventsResponse { AssignedEventIds = ids });
        }
    }
}

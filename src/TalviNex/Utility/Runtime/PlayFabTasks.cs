using System;
using System.Threading.Tasks;
using PlayFab;
using PlayFab.EventsModels;

namespace TalviNex.Utility.Runtime
{
    /// <summary>
    /// PlayFab's callback calls as tasks: the task ends with the call's result, or fails with a
    /// PlayFabErrorException carrying the error the call reported.
    /// </summary>
    public static class PlayFabTasks
    {
        public class PlayFabErrorException : Exception
        {
            public PlayFabError Error { get; }

            public PlayFabErrorException(PlayFabError error) : base(error?.ErrorMessage)
            {
                Error = error;
            }
        }

        public static Task<WriteEventsResponse> WriteTelemetryEventsAsync(WriteEventsRequest request)
        {
            var source = new TaskCompletionSource<WriteEventsResponse>();
            PlayFabEventsAPI.WriteTelemetryEvents(request, source.SetResult, error => source.SetException(new PlayFabErrorException(error)));
            return source.Task;
        }
    }
}

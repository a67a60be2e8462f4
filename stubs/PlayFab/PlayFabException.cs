// Stand-in for PlayFab.PlayFabException and PlayFab.PlayFabError (PlayFab SDK): failures a PlayFab call reports.
using System;
using System.Collections.Generic;

namespace PlayFab
{
    public enum PlayFabExceptionCode { DeveloperKeyNotSet, EntityTokenNotSet, NotLoggedIn, TitleNotSet, AuthContextRequired }

    public class PlayFabException : Exception
    {
        public readonly PlayFabExceptionCode Code;
        public PlayFabException(PlayFabExceptionCode code, string message) : base(message) { Code = code; }
    }

    public class PlayFabError
    {
        public string ApiEndpoint;
        public int HttpCode;
        public string HttpStatus;
        public string ErrorMessage;
        public Dictionary<string, List<string>> ErrorDetails;
        public object CustomData;

        /// <summary>
        /// Only the endpoint and the message are joined here. The PlayFab SDK's report also adds
        /// the ErrorDetails lines.
        /// </summary>
        public string GenerateErrorReport() => ApiEndpoint + ": " + ErrorMessage;
    }
}

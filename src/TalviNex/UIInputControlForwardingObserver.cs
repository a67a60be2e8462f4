/*
 * Static relay that lets input controllers announce UI open, delayed open and close requests to
 * any subscribers, each tagged with a causer string. Each event starts with an empty handler, so
 * Invoke works even with no subscribers.
 */
using System;

namespace TalviNex
{
    /// <summary>
    /// UI 입력 제어를 중계하는 컨트롤러
    /// </summary>
    public static class UIInputControlForwardingObserver
    {
        public static event Action<string> OnOpenInput = (s) => { };
        public static event Action<string> OnDelayOpenInput = (s) => { };
        public static event Action<string> OnCloseInput = (s) => { };

        public static void NotifyOpen(string causer)
        {
            OnOpenInput.Invoke(causer);
        }
        
        public static void NotifyDelayOpen(string causer)
        {
            OnDelayOpenInput.Invoke(causer);
        }

        public static void NotifyClose(string causer)
        {
            OnCloseInput.Invoke(causer);
        }
    }
}

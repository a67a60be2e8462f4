// Notifications cleared: three system messages queue on the notification hub; after the first
// shows, a callable chain's clear-all action verifies every path, so the queued two are dropped and only the first is
// ever shown.
using System.IO;
using GameplayIngredients;

namespace TalviNex.Player
{
    public static class ClearNotificationsJob
    {
        public static int Run(string[] args, TextReader input, TextWriter output)
        {
            NotificationsJob.Setup();
            var clear = EffectActionsJob.Wired<ClearAllNotificationAction>();
            foreach (var text in new[] { "Bag is full", "Mail arrived", "Door locked" })
                NotificationCenter.Notify(NotificationPath.SystemMessage, Priority.Default, new SystemMessageFormat(text));
            NotificationsJob.Watch(0.3f);
            output.WriteLine($"three sent, 0.3 s: shown [{string.Join(", ", NotificationsJob.Shown)}]");
            Callable.Call(clear);
            NotificationsJob.Watch(4f);
            output.WriteLine($"all cleared, 4 s later: shown [{string.Join(", ", NotificationsJob.Shown)}]");
            return 0;
        }
    }
}

namespace TalviNex
{
    /// <summary>
    /// Where and how urgently the name of a zone is announced when the player enters it (the large centre
    /// message, whose presenter shows ZoneEnterMessageFormat).
    /// </summary>
    public static class ZoneEnterNotificationUtility
    {
        public const NotificationPath ZoneEnterNotificationPath = NotificationPath.LargeCenterMessage;
        public const Priority ZoneEnterNotificationPriority = Priority.High;

        /// <summary>
        /// Replaces any zone name still shown by the new one.
        /// </summary>
        public static void Notify(ZoneEnterMessageFormat format)
        {
            NotificationCenter.Verify<INotificationArgument>(ZoneEnterNotificationPath, ZoneEnterNotificationPriority);
            NotificationCenter.Notify<INotificationArgument>(ZoneEnterNotificationPath, ZoneEnterNotificationPriority, format);
        }
    }
}

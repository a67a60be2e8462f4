namespace TalviNex.Core.ContentDatabase
{
    /// <summary>
    /// Names of the inventory database attributes the content tables rely on.
    /// </summary>
    public static class ContentDatabaseKeys
    {
        public static class ItemDefinition
        {
            /// <summary>
            /// The item pool a random box draws from (string).
            /// </summary>
            public const string RandomItemPoolID = "RandomItemPoolID";
        }
    }
}

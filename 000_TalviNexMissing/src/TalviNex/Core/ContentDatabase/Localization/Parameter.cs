namespace TalviNex.Core.ContentDatabase.Localization
{
    /// <summary>
    /// One named value for a format template: either under a key as given, or under the alias of
    /// an argument field (named by the field).
    /// </summary>
    public readonly struct Parameter
    {
        public string Key { get; }
        public object Value { get; }
        public bool IsAliased { get; }

        private Parameter(string key, object value, bool isAliased)
        {
            Key = key;
            Value = value;
            IsAliased = isAliased;
        }

        public static Parameter Default(string key, object value) => new Parameter(key, value, false);

        /// <summary>
        /// <paramref name="fieldName"/> is replaced by the [Alias] of that field of the arguments.
        /// </summary>
        public static Parameter Aliased(string fieldName, object value) => new Parameter(fieldName, value, true);
    }
}

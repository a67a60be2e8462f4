namespace TalviNex
{
    /// <summary>
    /// The lists keywords learned in conversation are sorted into.
    /// </summary>
    public enum KeywordCategory
    {
        General,
        Keyword,
        Content,
        Diary,
    }
}

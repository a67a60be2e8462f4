namespace TalviNex
{
    /// <summary>
    /// NavigationalUIHandlers가 각 <see cref="INavigationalUiGroup"/>을 구별하기 위해 사용합니다.
    /// </summary>
    public interface IUiIdentifier
    {
        /// <summary>
        /// Compared to tell groups apart, so it must be unique among navigational groups.
        /// </summary>
        string UiIdentifier { get; }
    }
}

/*
 * Identifiable UI contract exposing open state plus Open and Close.
 */
namespace TalviNex
{
    public interface IRetractableUI : IUiIdentifier
    {
        bool IsOpened { get; }
    
        void Open();
    
        void Close();
    }
}

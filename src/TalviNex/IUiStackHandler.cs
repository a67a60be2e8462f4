/*
 * Stack-like contract over retractable UIs, with emptiness check, Peek, Pop and open/close
 * notifications.
 */
namespace TalviNex
{
    public interface IUiStackHandler
    {
        bool IsEmpty();
        
        IRetractableUI Pop();
    
        IRetractableUI Peek();
    
        void NotifyOpen(IRetractableUI ui);
    
        void NotifyClose(IRetractableUI ui);
    }
}

// Stand-in for PixelCrushers.IMessageHandler (Pixel Crushers common): receiver of MessageSystem messages.
namespace PixelCrushers
{
    public interface IMessageHandler
    {
        void OnMessage(MessageArgs messageArgs);
    }
}

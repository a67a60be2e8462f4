// Stand-in for UnityEngine.InputSystem.PlayerNotifications (Input System).
namespace UnityEngine.InputSystem
{
    public enum PlayerNotifications { SendMessages, BroadcastMessages, InvokeUnityEvents, InvokeCSharpEvents }
}

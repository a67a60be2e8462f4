// Stand-in for SteamManager (Steamworks.NET's Steam host script, global namespace): no Steam client runs here, so Steam is not initialized and this is not a Steam Deck.
using UnityEngine;

[DisallowMultipleComponent]
public class SteamManager : MonoBehaviour
{
    public static bool Initialized => false;
    public static bool IsRunningOnSteamDeck => false;
}

// Stand-in for UnityEngine.InputSystem.Users.InputUserChange (Input System).
namespace UnityEngine.InputSystem.Users
{
    public enum InputUserChange
    {
        Added, Removed, DevicePaired, DeviceUnpaired, DeviceLost, DeviceRegained, AccountChanged, AccountNameChanged,
        AccountSelectionInProgress, AccountSelectionCanceled, AccountSelectionComplete, ControlSchemeChanged, ControlsChanged
    }
}

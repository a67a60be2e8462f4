/*
 * Maps the screen mode onto a two-entry horizontal selector and back, with the index one below the
 * mode.
 */
using TalviNex;
using UnityEngine;

public class ScreenModeSetter : MonoBehaviour
{
    [SerializeField] private SettingMenuHorizontal _settingMenuHorizontal;
    
    private void OnEnable()
    {
        // Mode 1 gives index 0, and mode 3 clamps to 1.
        _settingMenuHorizontal.CurrentIndex = Mathf.Clamp(ScreenSetter.CurrentScreenMode - 1, 0, 1);
        _settingMenuHorizontal.UpdateView();
    }

    public void ApplyWindowMode()
    {
        ScreenSetter.SetScreenMode(_settingMenuHorizontal.CurrentIndex + 1);
    }
}

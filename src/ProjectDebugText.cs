/*
 * Builds a debug overlay string each frame while cheats are enabled, with F3 cycling through three
 * detail levels. Level 0 writes empty text. Level 1 adds real time since startup, the current game
 * time, a game time computed from total real seconds, and the player's Z position. Level 2 also
 * adds pause logs, action-map history, HUD visibility counts and whether input binding is blocked.
 * Awake runs first to find the text component and the Player-tagged object.
 */
using TalviNex;
using TalviNex.Cheat;
using TalviNex.Time;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;


public class ProjectDebugText : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI _textComponent;

    /// <summary>
    /// Detail level from 0 to 2; the modulo on F3 wraps it from 2 back to 0.
    /// </summary>
    private int mode = 0;
    GameObject _player;

    private void Awake()
    {
        if (_textComponent == null)
        {
            _textComponent = GetComponentInChildren<TextMeshProUGUI>(true);
        }

        _player = GameObject.FindWithTag("Player");
    }

    private void Update()
    {

        // Returning early leaves whatever text was last written on screen.
        if (!CheatController.Enable)
        {
            return;
        }

        if (Keyboard.current != null && Keyboard.current[Key.F3].wasPressedThisFrame)
        {
            mode = (mode + 1) % 3;
        }

        string textString = "";

        if (mode >= 1)
        {
            // Truncated to whole seconds, so 3725.8 becomes 3725 and formats as 01:02:05.
            int realSeconds = (int)UnityEngine.Time.realtimeSinceStartup;

            textString += string.Format("\n{0:00}:{1:00}:{2:00}",
                realSeconds / 3600,
                (realSeconds / 60) % 60,
                realSeconds % 60
            );

            GameDateTime gTime = TimeManager.CurrentTime;

            textString += $"\nGTime: {FormatGameDateTime(gTime)}";

            double totalSec = TimeManager.TotalRealSeconds;
            // Scales total real seconds by the real-to-game factor and truncates the product to
            // long before building the date.
            GameDateTime gVirtual = new GameDateTime((long)(totalSec * TalviNex.Time.TimeIncreaser.RealToGame));
            textString += $"\nGTSec: {FormatGameDateTime(gVirtual)}";
            textString += $"\n       (Real:{totalSec:0.000}s)";

            // Uses the object found by tag once in Awake.
            textString += $"\nPlayer Z: {_player.transform.position.z}";

        }

        if (mode >= 2) 
        {
            textString += $"\n{PauseController.StackLogs}";
            
            // The whole action-map, HUD and binding block is skipped while PlayerInput is null.
            if(GameInputManager.PlayerInput != null)
            {
                textString += $"\n<ActionMap>" +
                    $"\n  Current: {GameInputManager.PlayerInput.currentActionMap.name}" +
                    $"\n  Previous: {string.Join(" -> ", GameInputManager.PreviousActionMapContainer)}" +
                    $"\n<HUD>" +
                    $"\n  {string.Join(" ", HUDVisibilityController.VisibilityCount)}" +
                    $"\n<InputBinding>" +
                    $"\n  BlockInputBinding: {!GameInputManager.PlayerInput.currentActionMap.enabled}";

            }
        }

        _textComponent.text = textString;
    }

    string FormatGameDateTime(GameDateTime value)
    {
        // Pads the year to four digits and the other fields to two, giving for example 0001Y 02M
        // 03D - 04h 05m 06s.
        return $"{value.Year:D4}Y {value.Month:D2}M {value.Day:D2}D"
            + $" - {value.Hour:D2}h {value.Minute:D2}m {value.Second:D2}s";
    }
}

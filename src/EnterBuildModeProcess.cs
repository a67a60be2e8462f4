/*
 * On enable, hands this object's animator, light switcher and itself to the grid building system
 * with the light off; EnterBuildMode activates that system.
 */
using TalviNex.GridBuildingSystem;
using TalviNex.VisualControl;
using UnityEngine;

public class EnterBuildModeProcess : MonoBehaviour
{
    [SerializeField] GridBuildingSystem _gridBuildingSystem;
    [SerializeField] public Animator _animator;
    [SerializeField] ProgressiveSwitcher _light;
    [SerializeField] GameObject _interactionText;

    /// <summary>
    /// Runs on every enable, re-registering the references each time.
    /// </summary>
    void OnEnable()
    {
        _gridBuildingSystem.EnterObjectAnimator = _animator;
        _gridBuildingSystem.EnterObjectLight = _light;
        _light.TurnOffLightImmediately();
        _gridBuildingSystem.EnterInteractionGuide = gameObject;
    }

    public void EnterBuildMode()
    {
        _gridBuildingSystem.Activate();
    }
}

/*
 * Declares a MonoBehaviour with no members, so it binds and handles no input.
 */
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.Interactions;

namespace TalviNex
{
    public class BrewingInputController: UnityEngine.MonoBehaviour
    {
    }
}

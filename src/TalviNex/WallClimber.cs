/*
 * Declares the climber states and falling height levels used to choose landing animations.
 */
using TalviNex.Layered2DSystem;
using UnityEngine;
using NaughtyAttributes;

namespace TalviNex
{
    public enum ClimberState
    {
        Waiting, Climbing, Slipping
    }


    public enum ClimberFallingHeightLevel
    {
        Low, Medium, High
    }
}

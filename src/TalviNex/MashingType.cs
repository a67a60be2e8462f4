/*
 * Chooses which presses ButtonMashing counts: listed order, or any bound action.
 */
namespace TalviNex
{
    public enum MashingType
    {
        [UnityEngine.InspectorName("순차적으로")]
        Sequential,

        [UnityEngine.InspectorName("무작위로")]
        Random,
    }
}

/*
 * Empty MonoBehaviour whose only content is an attribute requiring an IUpgradable.
 */
namespace TalviNex
{
    using UnityEngine;

    [RequireComponent(typeof(IUpgradable))]
    public class BrewingPot : MonoBehaviour
    {
    }
}

/*
 * Exposes a read-only two-component movement amount as a Unity Vector2.
 */
using UnityEngine;

namespace TalviNex.Input
{
    public interface IMoveInput
    {
        Vector2 MovementInputAmount { get; }
    }
}

/*
 * Supplies minimap marker data for the MonoGate on the same object. The icon, position and pivot
 * follow the gate's unlock state and its GameLevel, and the marker can be hidden while the gate is
 * locked.
 */
using TalviNex.Core.MiniMap;
using UnityEngine;
using NaughtyAttributes;

namespace TalviNex
{

[RequireComponent(typeof(MonoGate))]
[DisallowMultipleComponent]
public class GateMarker : MarkerBase
{
    [SerializeField] MonoGate _gate;
    [SerializeField] bool _useCustomPosition;
    [SerializeField, ShowIf(nameof(_useCustomPosition))] Transform _customPosition;
    [SerializeField] bool _useCustomPivot;
    [SerializeField, ShowIf(nameof(_useCustomPivot))] Vector2 _customPivot;
    [SerializeField] bool _hideIfLocked;

    /// <summary>
    /// The marker is shown when hiding is off or when the gate is unlocked, and is inactive only
    /// for a locked gate with _hideIfLocked set.
    /// </summary>
    public override bool IsActivated => _hideIfLocked == false || _gate.IsUnlocked;
    /// <summary>
    /// Built anew on every read, so a change in unlock state shows on the next query; the pivot
    /// defaults to the centre (0.5, 0.5).
    /// </summary>
    public override MarkerIconData IconData =>
        new GateMarkerIconData(
            _useCustomPosition ? _customPosition : _gate.transform,
            _useCustomPivot ? _customPivot : new Vector2(0.5f, 0.5f),
            _gate.IsUnlocked ? _gate.GameLevel.Icon : _gate.GameLevel.UnknownIcon,
            _gate.IsUnlocked
        );
    public override MarkerCategory Category => MarkerCategory.Gate;

    void OnValidate()
    {
        // Fills the gate reference in the editor when it is left empty.
        if(_gate == null)
        {
            _gate = GetComponent<MonoGate>();
        }
    }
}
}

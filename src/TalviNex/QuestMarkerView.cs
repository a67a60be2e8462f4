/*
 * Minimap marker view with no members beyond those of the base class.
 */
using UnityEngine;

namespace TalviNex
{
    public class QuestMarkerView : MinimapMarkerView
    {
    }
}

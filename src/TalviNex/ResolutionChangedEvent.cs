/*
 * Defines the callback for viewport rectangle, current and reference resolution changes.
 */
using UnityEngine;

namespace TalviNex
{
    public delegate void ResolutionChangedEvent(Rect viewportRect, Vector2Int currentResolution, Vector2Int referenceResolution);
}

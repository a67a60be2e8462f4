/*
 * Declares a read-only property exposing a SpriteMaskInteraction value.
 */
using UnityEngine;

namespace TalviNex.SpriteMaskArea
{
    public interface IRecentSpriteMaskInteraction
    {
        public SpriteMaskInteraction RecentSpriteMaskInteraction { get; }
    }
}

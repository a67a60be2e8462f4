/*
 * Groups minimap marker views by category. Each concrete group fixes its MarkerCategory in its
 * constructor and starts with an empty marker list, kept alongside the Transform the group was
 * built with.
 */
using System.Collections.Generic;
using UnityEngine;

namespace TalviNex
{
    public abstract class MinimapMarkerGroupBase<T> where T : MinimapMarkerView
    {
        protected MinimapMarkerGroupBase(MarkerCategory category, Transform transform)
        {
            Category = category;
            // The list starts empty here, and subclasses can replace it through the protected
            // setter. Transform, by contrast, is set only once, by this constructor.
            Markers = new List<T>();
            Transform = transform;
        }

        public List<T> Markers { get; protected set; }
        public MarkerCategory Category { get; protected set; }
        public Transform Transform { get; private set; }
    }

    /// <summary>
    /// Uses MarkerCategory.None, unlike the other groups, which each map to a named category.
    /// </summary>
    public class NormalMarkerGroup : MinimapMarkerGroupBase<MinimapMarkerView>
    {
        public NormalMarkerGroup(Transform transform) : base(MarkerCategory.None, transform)
        {
        }
    }

    public class GateMarkerGroup : MinimapMarkerGroupBase<MinimapMarkerView>
    {
        public GateMarkerGroup(Transform transform) : base(MarkerCategory.Gate, transform)
        {
        }
    }

    public class ObstacleMarkerGroup : MinimapMarkerGroupBase<MinimapMarkerView>
    {
        public ObstacleMarkerGroup(Transform transform) : base(MarkerCategory.Obstacle, transform)
        {
        }
    }

    public class PlayerMarkerGroup : MinimapMarkerGroupBase<MinimapMarkerView>
    {
        public PlayerMarkerGroup(Transform transform) : base(MarkerCategory.Player, transform)
        {
        }
    }

    public class QuestMarkerGroup : MinimapMarkerGroupBase<MinimapMarkerView>
    {
        public QuestMarkerGroup(Transform transform) : base(MarkerCategory.Quest, transform)
        {
        }
    }
}

using UnityEngine;

namespace TalviNex
{
    /// <summary>
    /// What a minimap marker shows and where: the object it follows and the pivot of its icon.
    /// </summary>
    public class MarkerIconData
    {
        public Transform TargetTransform { get; }
        public Vector2 Pivot { get; }

        public MarkerIconData(Transform targetTransform, Vector2 pivot)
        {
            TargetTransform = targetTransform;
            Pivot = pivot;
        }
    }

    /// <summary>
    /// A marker drawn with a sprite.
    /// </summary>
    public class SpriteMarkerIconData : MarkerIconData
    {
        public Sprite IconSprite { get; }

        public SpriteMarkerIconData(Transform targetTransform, Vector2 pivot, Sprite iconSprite) : base(targetTransform, pivot)
        {
            IconSprite = iconSprite;
        }
    }

    /// <summary>
    /// A marker drawn by an animator.
    /// </summary>
    public class AnimatedMarkerIconData : MarkerIconData
    {
        public RuntimeAnimatorController IconAnimatorController { get; }

        public AnimatedMarkerIconData(Transform targetTransform, Vector2 pivot, RuntimeAnimatorController iconAnimatorController) : base(targetTransform, pivot)
        {
            IconAnimatorController = iconAnimatorController;
        }
    }

    /// <summary>
    /// A gate's marker: the destination level's icon, and whether the gate is unlocked (the view shows a locked
    /// or unlocked gate icon unless destinations are exposed).
    /// </summary>
    public class GateMarkerIconData : SpriteMarkerIconData
    {
        public bool IsUnlocked { get; }

        public GateMarkerIconData(Transform targetTransform, Vector2 pivot, Sprite iconSprite, bool isUnlocked) : base(targetTransform, pivot, iconSprite)
        {
            IsUnlocked = isUnlocked;
        }
    }
}

/*
 * Drop start arguments extended with a direction vector.
 */
using UnityEngine;

namespace TalviNex
{
    public class ItemPopupAnimationStartArguments : ItemDropAnimationStartArguments
    {
        public Vector3 Direction;
    }
}

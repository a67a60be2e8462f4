/*
 * Declares the callback SpriteMaskArea uses to push a mask interaction onto an object.
 */
using UnityEngine;

namespace TalviNex.SpriteMaskArea
{
    public interface ISpriteMaskReceiver
    {
        void SetSpriteMask(SpriteMaskInteraction spriteMaskInteraction);
    }
}

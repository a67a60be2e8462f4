/*
 * Drives a SpriteRendererRadialFillAmount's FillAmount from 0 to 1 across a Timeline clip, using
 * the clip's local time over its duration. The target is cached on the first frame that has a
 * binding. The binding may be the component itself or a GameObject that carries it.
 */
using UnityEngine;
using UnityEngine.Playables;

namespace TalviNex
{
    [System.Serializable]
    public class SpriteRendererRadialFillAmountBehaviour : PlayableBehaviour
    {
        private SpriteRendererRadialFillAmount _radialFillAmount;

        public override void ProcessFrame(Playable playable, FrameData info, object playerData)
        {
            if (playerData == null)
            {
                return;
            }

            // Unity's bool conversion treats a destroyed component as false, so the target is
            // looked up again after destruction.
            if (!_radialFillAmount)
            {
                if (playerData is SpriteRendererRadialFillAmount radialFillAmount)
                {
                    _radialFillAmount = radialFillAmount;
                }
                else
                {
                    _radialFillAmount = (playerData as GameObject).GetComponent<SpriteRendererRadialFillAmount>();
                }
            }

            // For example, 0.25 s into a 1 s clip gives a fill of 0.25.
            _radialFillAmount.FillAmount = (float)(playable.GetTime() / playable.GetDuration());
        }
    }
}

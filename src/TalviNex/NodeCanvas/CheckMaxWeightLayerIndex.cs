using UnityEngine;

namespace TalviNex.NodeCanvas
{
    /// <summary>
    /// Finds the animator layer that leads the blend: the one of greatest weight.
    /// </summary>
    public class CheckMaxWeightLayerIndex
    {
        /// <summary>
        /// The index of the layer of greatest weight; ties keep the lower index, and an animator
        /// without layers gives 0.
        /// </summary>
        public static int GetMaxWeightLayerIndex(Animator animator)
        {
            int maxIndex = 0;
            for (int i = 1; i < animator.layerCount; i++)
            {
                if (animator.GetLayerWeight(i) > animator.GetLayerWeight(maxIndex))
                {
                    maxIndex = i;
                }
            }
            return maxIndex;
        }
    }
}

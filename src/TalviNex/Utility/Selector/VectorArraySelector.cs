/*
 * Picks one of several child VectorSelectors at random and returns its result, setting z to zero
 * when 2D is on. ShuffledSelectors also gives a randomly reordered copy of the children.
 */
using System;
using UnityEngine;

namespace TalviNex.Utility.Selector
{
    public class VectorArraySelector : VectorSelector
    {
        [SerializeField] private VectorSelector[] _selectors;

        [ContextMenu("Debug Select")]
        public void LogSelectResult()
        {
            Debug.Log(Select());
        }

        public override Vector3 Select()
        {
            // Int Range excludes the maximum, so with 3 selectors the index is 0, 1 or 2.
            int randomVectorSelectorsElementIndex = UnityEngine.Random.Range(0, _selectors.Length);

            if (_isUsingVector2D)
            {
                return (Vector2)_selectors[randomVectorSelectorsElementIndex].Select();
            }

            return _selectors[randomVectorSelectorsElementIndex].Select();
        }

        public VectorSelector[] ShuffledSelectors
        {
            get
            {
                // Cloning leaves _selectors in its serialized order; only the copy is shuffled.
                VectorSelector[] shuffled = (VectorSelector[])_selectors.Clone();

                // Swaps each slot, from the end down, with a random slot at or below it.
                for (int i = shuffled.Length - 1; i > 0; i--)
                {
                    // With i = 3 and value 0.6, floor(2.4) picks index 2.
                    int randomIndex = (int)Mathf.Floor(UnityEngine.Random.value * (i + 1));
                    VectorSelector temp = shuffled[i];
                    shuffled[i] = shuffled[randomIndex];
                    shuffled[randomIndex] = temp;
                }

                return shuffled;
            }
        }
    }
}

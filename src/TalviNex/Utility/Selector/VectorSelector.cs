/*
 * Base for selectors that return a position, sharing one 2D flattening flag.
 */
using UnityEngine;

namespace TalviNex.Utility.Selector
{

    public abstract class VectorSelector : MonoSelector<Vector3>
    {
        [SerializeField] protected bool _isUsingVector2D = true;

        public abstract override Vector3 Select();
    }
}

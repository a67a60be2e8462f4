/*
 * Lets Unity components act as selectors, leaving Select to subclasses.
 */
using UnityEngine;

namespace TalviNex.Utility.Selector
{
    public abstract class MonoSelector<T> : MonoBehaviour, ISelector<T>
    {
        public abstract T Select();
    }
}

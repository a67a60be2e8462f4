/*
 * Picks the target nearest a reference Transform from an Inspector-set array. Select reads that
 * Transform's current position and the 2D flag, then hands them to the subclass's SelectNearst,
 * which does the actual comparison.
 */
using UnityEngine;

namespace TalviNex.Utility.Selector
{
    public abstract class NearestSelector<T> : MonoSelector<T> 
    {
        [SerializeField] private T[] _targets;
        [SerializeField] private Transform _measureDistanceFrom;

        [SerializeField] private bool _isUsing2D = true;

        public Transform MeasureDistanceFrom
        {
            get
            {
                return _measureDistanceFrom;
            }
            set
            {
                _measureDistanceFrom = value;
            }
        }

        public abstract T SelectNearst(T[] targets, Vector3 chooseTargetsFrom, bool using2D);

        public override T Select()
        {
            // Needs MeasureDistanceFrom assigned; its position is read fresh on every call.
            return SelectNearst(_targets, _measureDistanceFrom.position, _isUsing2D);
        }
    }
}

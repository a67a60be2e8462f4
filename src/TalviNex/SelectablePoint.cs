using UnityEngine;

namespace TalviNex
{
    /// <summary>
    /// A spot that is exactly where its object stands.
    /// </summary>
    public class SelectablePoint : SelectableSpot
    {
        public override Vector3 GetSpotPosition() => transform.position;
    }
}

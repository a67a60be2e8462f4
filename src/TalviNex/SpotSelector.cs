using System.Linq;
using UnityEngine;

namespace TalviNex
{
    /// <summary>
    /// Picks among the spots under it one that is free, at random; a picked spot is taken with
    /// OccupySpotAtIndex and given back with ReleaseSpotAtIndex.
    /// </summary>
    public class SpotSelector : MonoBehaviour
    {
        [SerializeField] private SelectableSpot[] _spots;

        private SelectableSpot[] Spots => _spots != null && _spots.Length > 0 ? _spots : _spots = GetComponentsInChildren<SelectableSpot>(true);

        /// <summary>
        /// Null when every spot is taken.
        /// </summary>
        public SelectableSpot SelectSpot()
        {
            var free = Spots.Where(x => x && !x.IsOccupied).ToArray();
            return free.Length == 0 ? null : free[Random.Range(0, free.Length)];
        }

        /// <summary>
        /// -1 for a spot that is not one of this selector's.
        /// </summary>
        public int GetIndexOfInputSpot(SelectableSpot spot) => System.Array.IndexOf(Spots, spot);

        public SelectableSpot GetSpotOfInputIndex(int index) => index >= 0 && index < Spots.Length ? Spots[index] : null;

        public void OccupySpotAtIndex(int index) => SetOccupied(index, true);

        public void ReleaseSpotAtIndex(int index) => SetOccupied(index, false);

        public void ReleaseAllSpots()
        {
            foreach (var spot in Spots)
            {
                if (spot) spot.IsOccupied = false;
            }
        }

        private void SetOccupied(int index, bool occupied)
        {
            var spot = GetSpotOfInputIndex(index);
            if (spot) spot.IsOccupied = occupied;
        }
    }
}

using UnityEngine;

namespace TalviNex.Utility
{
    /// <summary>
    /// Tells which kind of ground the objects under it stand on (ground, wall, water), e.g. for
    /// the noises they make.
    /// </summary>
    public class Location : MonoBehaviour
    {
        [SerializeField] private Area _area;

        public Area Area => _area;
    }
}

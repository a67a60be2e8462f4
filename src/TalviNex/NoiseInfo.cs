using UnityEngine;

namespace TalviNex
{
    /// <summary>
    /// A kind of noise as an asset, so that graphs pick it instead of typing its tag.
    /// </summary>
    [CreateAssetMenu(menuName = "TalviNex/Noise/NoiseInfo")]
    public class NoiseInfo : ScriptableObject
    {
        [SerializeField] private string _tag;

        public string Tag => string.IsNullOrEmpty(_tag) ? name : _tag;
    }
}

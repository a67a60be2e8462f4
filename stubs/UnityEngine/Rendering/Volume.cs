// Stand-in for UnityEngine.Rendering.Volume (Unity SRP volumes): a profile with weight and priority; nothing is blended.
namespace UnityEngine.Rendering
{
    public class Volume : MonoBehaviour
    {
        VolumeProfile _profile;
        public bool isGlobal = true;
        public float priority;
        public float blendDistance;
        public float weight = 1f;
        public VolumeProfile sharedProfile;
        public VolumeProfile profile
        {
            get { if (_profile == null && sharedProfile != null) _profile = Instantiate(sharedProfile); return _profile ?? sharedProfile; }
            set => _profile = value;
        }
        public bool HasInstantiatedProfile() => _profile != null;
    }
}

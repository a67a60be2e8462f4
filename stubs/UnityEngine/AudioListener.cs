// Stand-in for UnityEngine.AudioListener (Unity audio module): global volume and pause kept.
namespace UnityEngine
{
    public sealed class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1f;
        public static bool pause { get; set; }
    }
}

/*
 * Exposes music control to Lua as static methods marked LuaMethod, each forwarding, directly or
 * through another method here, to the GlobalAudioController singleton or the ClockStone
 * AudioController.
 */
using ClockStone;

namespace TalviNex.AudioControl
{
    public static class AudioControlLuaFunctions
    {
        [LuaMethod]
        public static void PlayMusic(string musicID)
        {
            GlobalAudioController.Instance.PlayMusic(musicID);
        }
        [LuaMethod]
        public static void StopMusic()
        {
            GlobalAudioController.Instance.StopMusic(true);
        }
        [LuaMethod]
        public static void StopMusicWithDefaultFadeOutTime()
        {
            // Uses the AudioController's configured music cross-fade time as the fade-out length,
            // then follows the custom-fade path.
            StopMusicWithCustomFadeOutTime(AudioController.Instance.musicCrossFadeTime);
        }
        [LuaMethod]
        public static void StopMusicWithCustomFadeOutTime(float fadeOutTime)
        {
            GlobalAudioController.Instance.StopMusic(false, fadeOutTime);
        }
        [LuaMethod]
        public static void PauseMusic()
        {
            GlobalAudioController.Instance.PauseMusic();
        }
        [LuaMethod]
        public static void PauseMusicWithCustomFadeOutTime(float fadeOutTime)
        {
            GlobalAudioController.Instance.PauseMusic(fadeOutTime);
        }
        [LuaMethod]
        public static void ResumeMusic()
        {
            GlobalAudioController.Instance.ResumeMusic();
        }
        [LuaMethod]
        public static void ResumeMusicWithCustomFadeOutTime(float fadeOutTime)
        {
            GlobalAudioController.Instance.ResumeMusic(fadeOutTime);
        }
        [LuaMethod]
        public static void ControlMusicsVolume(string audioID, float volume, float duration = 0)
        {
            // Passes duration through unchanged, so a Lua call that leaves it out sends 0.
            AudioController.ControlAudioVolume(audioID, volume, duration);
        }
    }
}

using UnityEngine;
using UnityEngine.Serialization;

namespace TalviNex.AudioControl
{
    /// <summary>
    /// 이 컴포넌트는 씬과 독립적인 오디오를 실행합니다. 일반적으로 무조건 강제로 음악을 실행하는 것보단 일부 범위에서 사용하거나 이벤트성으로 범위를 지정하여 재생을 강제하고 자연스럽게 원복할 때 사용합니다.
    /// </summary>
    public class GlobalAudioPlayer: MonoBehaviour
    {
        /// <summary>
        /// Both names are passed to the controller as AudioToolkit audio IDs.
        /// </summary>
        public string MusicName;
        public string AmbienceSoundName;
        /// <summary>
        /// 음악을 실행합니다. MusicName을 클립 이름으로 설정해주세요.
        /// </summary>
        public void PlayMusic()
        {
            // Playing through this component holds the zone music off until StopMusic runs.
            GlobalAudioController.Instance.PlayMusic(MusicName);
        }
        /// <summary>
        /// 환경음을 실행합니다. AmbienceSoundName을 클립 이름으로 설정해주세요.
        /// </summary>
        public void PlayAmbienceSound()
        {
            GlobalAudioController.Instance.PlayAmbienceSound(AmbienceSoundName);
        }

        /// <summary>
        /// With the default true, stopping restores the zone's music instead of leaving silence.
        /// </summary>
        public bool PlayZoneMusicAfterStop = true;
        public void StopMusic()
        {
            GlobalAudioController.Instance.StopMusic(PlayZoneMusicAfterStop);
        }

        /// <summary>
        /// With the default true, stopping restores the zone's ambience sound.
        /// </summary>
        public bool PlayZoneAmbienceSoundAfterStop = true;
        public void StopAmbienceSound()
        {
            GlobalAudioController.Instance.StopAmbienceSound(PlayZoneAmbienceSoundAfterStop);
        }

    }
}

using System;
using UnityEngine;
using UnityEngine.Rendering;


namespace TalviNex.VisualControl
{

    [Serializable]
    public struct VisualPreset
    {
        [SerializeField] private VolumeProfile _volumeProfile;
        [SerializeField] private LightData _lightData;

        public VolumeProfile VolumeProfile => _volumeProfile;

        public LightData LightData { get => _lightData; set => _lightData = value; }

        private static string _dynamicProfileName = "Dynamic";
        /// <summary>
        /// Shared by every preset and never reset, so dynamic profile names stay unique for the
        /// session.
        /// </summary>
        private static int _dynamicInstanceCount = 0;

        /// <summary>
        /// Only the light data is written into result; the volume blend is written into result's
        /// existing profile, so result must already own a profile distinct from a and b.
        /// </summary>
        public static void Lerp(ref VisualPreset result, in VisualPreset a, in VisualPreset b, in float ratio)
        {
            result._lightData = LightData.Lerp(in a._lightData, in b._lightData, in ratio);
            global::VolumeProfileExtension.Lerp(result.VolumeProfile, a.VolumeProfile, b.VolumeProfile, ratio);
        }

        /// <summary>
        /// 생성자 입니다
        /// </summary>
        /// <param name="lightData">라이트 데이터</param>
        /// <param name="createDynamicProfile">만약 새로운 볼륨 프로파일을 추가하고자 한다면 true에 설정 해야 합니다. <br/>
        ///             만약 false라면 volumeProfile 파라미터에 값을 넘겨주지 않으면 'Default_Volume_Profile' 경로에서 볼륨 프로파일을 자동으로 로드합니다.</param>
        /// <param name="volumeProfile">볼륨 프로파일 입니다. createDynamicProfile이 false일 때만 사용할 수 있으며 하지만 넘겨한다면 Default는 무시 됩니다</param>
        public VisualPreset(LightData lightData, bool createDynamicProfile = false, VolumeProfile volumeProfile = null)
        {
            _lightData = lightData;

            if (createDynamicProfile)
            {
                _volumeProfile = CreateDynamicVolumeProfileInstance();
            }
            else
            {
                // Unity's implicit bool check, so a destroyed profile also falls back to the
                // resource load, which yields null if no such resource exists.
                _volumeProfile = volumeProfile ? volumeProfile : Resources.Load<VolumeProfile>("Default_Volume_Profile");
            }       
        }

        private static VolumeProfile CreateDynamicVolumeProfileInstance()
        {
            var volumeProfile = ScriptableObject.CreateInstance<VolumeProfile>();
            // The name begins with a space, e.g. " Dynamic_1"; the counter is pre-incremented, so
            // numbering starts at 1.
            volumeProfile.name = $" {_dynamicProfileName}_{++_dynamicInstanceCount}";

            return volumeProfile;
        }
    }

}

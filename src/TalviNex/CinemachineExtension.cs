using Cinemachine;
using UnityEngine;

namespace TalviNex
{
    /// <summary>
    /// Camera blend helpers used on a scene change: the blend under way is dropped and the entered scene's
    /// custom blends (Resources "CinemachineBlenderSettings/{scene}") take over; a scene without its own
    /// settings uses the brain's default blend.
    /// </summary>
    public static class CinemachineExtension
    {
        private const string BlenderSettingsPath = "CinemachineBlenderSettings/";

        public static void CancelCurrentCameraBlend(CinemachineBrain brain)
        {
            if (brain && brain.ActiveBlend != null)
                brain.ActiveBlend = null;
        }

        public static void SetBlenderSettingAsScene(CinemachineBrain brain, string scene)
        {
            if (!brain)
                return;

            brain.m_CustomBlends = string.IsNullOrEmpty(scene)
                ? null
                : Resources.Load<CinemachineBlenderSettings>(BlenderSettingsPath + scene);
        }
    }
}

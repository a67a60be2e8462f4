/*
 * Shakes a Cinemachine camera's Perlin noise stage with a given force and duration, and stays
 * running until the shake coroutine ends. With no camera name it uses the player follow camera;
 * otherwise it looks up the named virtual camera.
 */
using Cinemachine;
using PixelCrushers.DialogueSystem;
using PixelCrushers.DialogueSystem.SequencerCommands;
using System.Collections;
using UnityEngine;

namespace TalviNex
{
    // 카메라 흔들기
    public class SequencerCommandShakeCamera : SequencerCommand
    {
        void Start()
        {
            var cameraName = GetParameter(0);
            // Force defaults to 1 and duration to 0 when omitted.
            var force = GetParameterAsFloat(1, 1);
            var duration = GetParameterAsFloat(2, 0);
            CinemachineBasicMultiChannelPerlin noise;
            if (string.IsNullOrEmpty(cameraName))
            {
                noise = CameraManager.Instance.PlayerFollowCamera.GetCinemachineComponent<CinemachineBasicMultiChannelPerlin>();
            }
            else
            {
                noise = GameObject.Find(cameraName).GetComponent<CinemachineVirtualCamera>().GetCinemachineComponent<CinemachineBasicMultiChannelPerlin>();
                // A named camera without a Perlin noise stage is logged, and the command ends
                // without shaking.
                if (noise == null)
                {
                    Debug.LogError($"가상 카메라 '{cameraName}'에 Noise가 없습니다.");
                    Stop();
                    return;
                }
            }
            StartCoroutine(Shake(noise, force, duration));
        }
        private IEnumerator Shake(CinemachineBasicMultiChannelPerlin noise, float force, float duration)
        {
            // Stop runs only after CameraUtility.ShakeCoroutine has finished.
            yield return Utility.CameraUtility.ShakeCoroutine(noise, force, duration);
            Stop();
        }
    }
}

/*
 * Coroutine that shakes a Cinemachine camera: it sets the Perlin noise amplitude, holds it, then
 * tweens it to zero with DOTween and waits for the tween.
 */
using System.Collections;
using Cinemachine;
using DG.Tweening;
using UnityEngine;

namespace TalviNex.Utility
{
    public static class CameraUtility
    {
        public static readonly float DefaultShakeDecayTime = 0.75f;
        public static IEnumerator ShakeCoroutine(CinemachineBasicMultiChannelPerlin noise, float force, float duration = 0f, float decayTime = 0f)
        {
            noise.m_AmplitudeGain = force;
            // Zero decay means the default 0.75 s fade.
            decayTime = decayTime == 0f ? DefaultShakeDecayTime : decayTime;
            // The fade is counted inside duration: duration 2 with decay 0.75 holds for 1.25 s and
            // then fades; a duration at or below the decay fades at once.
            duration = Mathf.Max(duration - decayTime, 0f);
            if (duration > 0f)
            {
                yield return new WaitForSeconds(duration);
            }
            yield return DOTween.To(() => noise.m_AmplitudeGain, x => noise.m_AmplitudeGain = x, 0f, decayTime)
                                .WaitForCompletion();
            // Sets the amplitude to exactly zero after the tween finishes.
            noise.m_AmplitudeGain = 0f;
        }
    }
}

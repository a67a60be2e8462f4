/*
 * Makes the required Light2D flicker at random. On enable it caches the light and uses Invoke to
 * schedule a call after a random delay between the min and max time. That call sets intensity,
 * outer radius and inner radius to random values within their ranges, then schedules the next
 * call, so each change starts the next one. The chain ends when a scheduled call finds the
 * component disabled. OnValidate only logs editor warnings and never clamps the values.
 */
using System;
using UnityEngine.Rendering.Universal;
using UnityEngine;

namespace TalviNex
{
    [RequireComponent(typeof(Light2D))]
    public class LightLevelRandomChanger : MonoBehaviour
    {
        [SerializeField] private float _intensityMinValue;
        [SerializeField] private float _intensityMaxValue;
        [SerializeField] private float _outerRadiusMinValue;
        [SerializeField] private float _outerRadiusMaxValue;
        [SerializeField] private float _innerRadiusMinValue;
        [SerializeField] private float _innerRadiusMaxValue;
        [SerializeField] private float _minTime;
        [SerializeField] private float _maxTime;

        private Light2D _light2D;
        
        private void OnEnable()
        {
            // RequireComponent guarantees the Light2D exists, so this lookup is done once per
            // enable without a null check.
            _light2D = gameObject.GetComponent<Light2D>();
            ChangeLightRandomly();
        }

        private void ChangeLightRandomly()
        {
            // Delay in seconds, for example min 0.2 and max 1 gives any value from 0.2 to 1.
            float destinyTime = UnityEngine.Random.Range(_minTime, _maxTime);
            Invoke(nameof(SetLightValueRandomly), destinyTime);
        }

        private void SetLightValueRandomly()
        {
            // Invoke still fires on a disabled component, so this check is what ends the loop.
            if(!CheckException())
                return;

            _light2D.intensity = UnityEngine.Random.Range(_intensityMinValue, _intensityMaxValue);
            _light2D.pointLightOuterRadius = UnityEngine.Random.Range(_outerRadiusMinValue, _outerRadiusMaxValue);
            _light2D.pointLightInnerRadius = UnityEngine.Random.Range(_innerRadiusMinValue, _innerRadiusMaxValue);
            // Rescheduling after every change keeps the flicker going.
            ChangeLightRandomly();
        }

        private bool CheckException()
        {
            return enabled;
        }

        private void OnValidate()
        {
            // Warns only, and the values are used exactly as entered.
            if (_minTime < 0 || _intensityMinValue < 0 || _innerRadiusMinValue < 0 || _outerRadiusMinValue < 0)
            {
                Debug.LogWarning("[Light] " + gameObject.name + " 의 LightLevelRandomChanger 컴포넌트 Min 값에는 음수가 입력될 수 없습니다.");
            }


            if (_minTime > _maxTime || _intensityMinValue > _intensityMaxValue || _innerRadiusMinValue > _innerRadiusMaxValue || _outerRadiusMinValue > _outerRadiusMaxValue)
            {
                Debug.LogWarning("[Light] " + gameObject.name + " 의 LightLevelRandomChanger 컴포넌트 Min 값은 Max 값보다 클 수 없습니다.");
            }
        }
    }
}

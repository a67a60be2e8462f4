/*
 * Holds the process-wide current zone visual and weather key, and resolves the visual preset for
 * the current game time from them. A hidden, persistent helper object created at startup listens
 * for level entry. When the traveler is tagged Player, it switches the zone visual by scene name.
 * Every call to SetCurrentVisual with a ZoneVisual raises OnVisualChanged with the new value,
 * including null.
 */
using UnityEngine;
using TalviNex.Time;
using System;


namespace TalviNex.VisualControl
{

    public static class ZoneVisualSelector
    {
        private static ZoneVisual _currentZoneVisual;
        public static ZoneVisual CurrentZoneVisual => _currentZoneVisual;
        /// <summary>
        /// Key into the current ZoneVisual. Changing it does not raise OnVisualChanged and takes
        /// effect at the next preset lookup.
        /// </summary>
        public static string Weather = "Normal";

        public static event Action<ZoneVisual> OnVisualChanged;

        // 현재 시간에 해당하는 시각적 프리셋 반환
        public static void GetVisualPresetOfCurrentTime(ref VisualPreset result)
        {
            if (_currentZoneVisual != null)
            {
                // The weather entry fills result from the time of day. When no zone visual is set,
                // result keeps the value the caller passed in.
                _currentZoneVisual[Weather].GetVisualPresetByCurrentLetterTimeAndPreviousLetterTimeOfGameTime(ref result, TimeManager.CurrentTime.TimeOfDay);
            }
            else
            {
                Debug.LogWarning("현재 설정된 존 비주얼이 없습니다.");
            }
        }

        public static void SetCurrentVisual(ZoneVisual zoneVisual)
        {
            _currentZoneVisual = zoneVisual;
            OnVisualChanged?.Invoke(zoneVisual);
        }

        // 씬의 이름 기반으로 존 비주얼을 변경하는 메소드
        public static void SetCurrentVisual(string key)
        {
            // When the lookup fails, the current visual stays in place and no event is raised.
            var zoneVisual = GroupVisualGetter.GetZoneVisualFromGroupVisualBySceneReferenceName(key);

            if (zoneVisual != null)
            {
                SetCurrentVisual(zoneVisual);

                Debug.Log($"<color=green><b>[존 비주얼_찾기_성공]</b></color> {key}에 설정된 존 비주얼 {zoneVisual.name}으로 설정 됨.");

                return;
            }

            Debug.Log($"<color=red><b>[존 비주얼_찾기_실패]</b></color> {key}로 된 존 비주얼이 없습니다. 본래의 비주얼을 유지합니다.");
        }

        /// <summary>
        /// Runs once after the first scene loads, without needing any object in the scene.
        /// </summary>
        [RuntimeInitializeOnLoadMethod]
        private static void SetVisualOnPlayerTransition()
        {
            var component = new GameObject("ZoneVisualSelectorComponent").AddComponent<ZoneVisualSelectorComponent>();
            MonoBehaviour.DontDestroyOnLoad(component);
            // Hidden from the Hierarchy window. DontDestroyOnLoad keeps the object, and with it
            // the level-entry subscription, across scene loads.
            component.hideFlags = HideFlags.HideInHierarchy;
        }

        private class ZoneVisualSelectorComponent : MonoBehaviour
        {
            private void OnEnable()
            {
                // The subscription lasts from OnEnable to OnDisable, so the handler is removed
                // when the object is disabled or destroyed.
                GameLevelTransistor.OnEnterGameLevelBegin += SetVisualToScene;
            }

            private void OnDisable()
            {
                GameLevelTransistor.OnEnterGameLevelBegin -= SetVisualToScene;
            }

            private void SetVisualToScene(string scene, GameObject traveler)
            {
                if (traveler.CompareTag("Player"))
                {
                    SetCurrentVisual(scene);
                }
            }
        }
    }

}

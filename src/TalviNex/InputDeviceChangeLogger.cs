/*
 * Writes the name of each newly active input device to the log system. Before the first scene
 * loads, it creates its own GameObject, which persists across scene loads. A static field
 * remembers the last device, so repeated notifications for the same device are not logged again.
 */
using UnityEngine;
using UnityEngine.InputSystem;

namespace TalviNex
{
    public class InputDeviceChangeLogger : ControlSchemeChangedEvent
    {
        /// <summary>
        /// Static, so the remembered device is shared by every instance of this component.
        /// </summary>
        private static InputDevice _lastDevice;

        private static InputDeviceChangeLogger _instance;

        private void OnDestroy()
        {
            if (this == _instance)
            {
                _instance = null;
            }
        }

        [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
        private static void CreateInstance()
        {
            if (_instance == null)
            {
                GameObject obj = new GameObject("InputDeviceChangeLogger");
                obj.AddComponent<InputDeviceChangeLogger>();
                DontDestroyOnLoad(obj);
            }
            else
            {
                Debug.LogError("[InputDeviceChangeLogger] 싱글톤 인스턴스가 이미 생성되어있는데 다시 생성을 호출하였습니다.");
            }
        }

        protected override void OnControlSchemeChanged(InputDevice device)
        {
            if (_lastDevice != null && _lastDevice == device)
            {
                return;
            }

            if (_lastDevice == null || (_lastDevice != null && _lastDevice != device))
            {
                _lastDevice = device;
            }

            // Each logged change is saved right away through SaveGlobalLogs, not batched.
            if (device != null)
            {
                LogManager.Write(new Log_InputType(device.name));
                LogManager.SaveGlobalLogs();
            }
        }
    }
}

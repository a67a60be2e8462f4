/*
 * Raises a spawned object's disappearance events at most once, whether it leaves through Disappear
 * or is destroyed some other way, because both paths share one guarded call.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

namespace TalviNex.Spawners
{
    public class SpawnedObject : MonoBehaviour
    {
        public event Action<SpawnedObject> OnDisappear = (SpawnedObject _) => { };
        public UnityEvent OnDisappearUnityEvent = new UnityEvent();

        private bool _alreadyInvokedEvents = false;

        public void Disappear()
        {
            InvokeEvents();
            // Destroy later triggers OnDestroy, which calls InvokeEvents again; the flag makes
            // that second call do nothing.
            Destroy(gameObject);
        }

        private void OnDestroy()
        {
            InvokeEvents();
        }

        // 이벤트 중복 호출 방지
        private void InvokeEvents()
        {
            if (!_alreadyInvokedEvents)
            {
                OnDisappearUnityEvent.Invoke();
                OnDisappear?.Invoke(this);

                _alreadyInvokedEvents = true;
            }
        }
    }
}

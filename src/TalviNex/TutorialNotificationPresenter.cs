/*
 * Presents tutorial messages one at a time as sliding viewers under an active pivot. Tick pulls a
 * new message only when the pivot has no child, advances the active viewers and moves finished
 * ones to a deactive pivot. It then destroys whatever sits there, so viewers are instantiated anew
 * each time rather than pooled. The last pulled priority, recorded by OnPull, decides whether a
 * priority-specific Clear removes the current viewer.
 */
using UnityEngine;
using System.Collections.Generic;

namespace TalviNex
{
    public struct TutorialMessageFormat : INotificationArgument
    {
        public string TutorialDescription;
        public System.Action OpenUIAction;
        /// <summary>
        /// Every tutorial message counts as valid, so CreateNewNotification always shows it.
        /// </summary>
        public bool IsValid => true;

        public TutorialMessageFormat(string tutorialDescription, System.Action openUIAction = null)
        {
            TutorialDescription = tutorialDescription;
            OpenUIAction = openUIAction;
        }
    }

    public class TutorialNotificationPresenter : NotificationPresenter<INotificationArgument>
    {
        [Header("처리중인 메시지를 보관할 Pivot")]
        [SerializeField] private Transform _activePivot;
        
        [Header("풀링할 요소를 보관할 Pivot")]
        [SerializeField] private Transform _deactivePivot;
        
        [Header("튜토리얼 알림 Prefab")]
        [SerializeField] private TutorialNotificationViewer _tutorialNotificationViewerPrefab; 
        
        [Header("슬라이드 시간")]
        [SerializeField] private float _slideTime;
        
        [Header("유지 시간")]
        [SerializeField] private float _maintainTime;

        /// <summary>
        /// Kept in the same order as the active pivot's children, because the loops below index
        /// this list with counts taken from the pivot.
        /// </summary>
        private readonly List<TutorialNotificationViewer> _cachedActiveNotification 
            = new List<TutorialNotificationViewer>();

        private int _activeCount => _activePivot.childCount;
        /// <summary>
        /// Starts at -1 before any pull; OnPull stores each pulled priority for Clear(priority) to
        /// compare with.
        /// </summary>
        private int _currentPriority = -1;

        public override void Tick(float deltaTime)
        {
            if (Queue.HasAny() && _activeCount < 1)
            {
                var message = Queue.Pull();
                CreateNewNotification(message);
            }

            // A finished viewer leaves both the list and the pivot, so the same index is tried
            // again; a destroyed viewer counts as still in progress and is stepped over.
            for (int i = 0; i < _activeCount;)
            {
                var notification = _cachedActiveNotification[i];
                if (CheckNotificationInProgress(notification, deltaTime))
                {
                    i += 1;
                }
            }

            if (_deactivePivot.childCount > 0)
            {
                DestroyDeactivateViewer();
            }
        }

        private void CreateNewNotification(INotificationArgument data)
        {
            if (data.IsValid)
            {
                var viewer = CreateNotificationViewer();
                viewer.transform.SetParent(_activePivot);
                viewer.transform.SetAsLastSibling();
                viewer.gameObject.SetActive(true);
                viewer.Initialize(data, _slideTime, _maintainTime);
                _cachedActiveNotification.Add(viewer);
            }
        }

        private bool CheckNotificationInProgress(TutorialNotificationViewer viewer, float deltaTime)
        {
            if (viewer && viewer.Progress(deltaTime))
            {
                DeactivateViewer(viewer);
                return false;
            }
            return true;
        }

        private void DestroyDeactivateViewer()
        {
            foreach (Transform viewer in _deactivePivot)
            {
                // Destroy takes effect after the current frame's updates, so these children are
                // gone by the next Tick.
                Destroy(viewer.gameObject);
            }
        }

        public override void Clear()
        {
            for (int i = 0; i < _activePivot.childCount;)
            {
                var viewer = _cachedActiveNotification[i];
                if (viewer)
                {
                    DeactivateViewer(viewer);
                }
                else
                {
                    ++i;
                }
            }
        }

        private void DeactivateViewer(TutorialNotificationViewer viewer)
        {
            viewer.gameObject.SetActive(false);
            viewer.transform.SetParent(_deactivePivot, false);
            _cachedActiveNotification.Remove(viewer);
        }

        public override void Clear(Priority priority)
        {
            if ((int)priority == _currentPriority)
            {
                Clear();
            }
        }

        public override void OnPull(Priority priority)
        {
            _currentPriority = (int)priority;
        }
        public override void OnSubmit(Priority priority) { }

        private TutorialNotificationViewer CreateNotificationViewer() => Instantiate(_tutorialNotificationViewerPrefab, _activePivot);
        
    }
}

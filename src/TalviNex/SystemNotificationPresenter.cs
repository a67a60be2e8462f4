/*
 * Shows system messages as pooled single-line viewers stacked under an active pivot. Each Tick
 * pulls at most one queued message while fewer than _maxQueue children are active, places its
 * viewer as the last child and requests a sound. It can also push every older line into fade-out.
 * Then it advances all active viewers and hands finished ones back to the pool, whose return
 * callback rewinds them.
 */
using UnityEngine;

namespace TalviNex
{
    public class SystemNotificationPresenter : NotificationPresenter<SystemMessageFormat>
    {
        [Header("처리중인 메시지를 보관할 Pivot")]
        [SerializeField] private Transform _activePivot;
        [Header("풀링할 요소를 보관할 Pivot")]
        [SerializeField] private Transform _deactivePivot;
        [Header("새로운 메시지가 들어올 때 기존 메시지를 즉시 FadeOut 합니다")]
        [SerializeField] private bool _forceFadeOutOldMessageOnNewMessageArrive = true;
        [Header("시스템 메시지를 보여주는 방식을 담은 Prefab")]
        [SerializeField] private NotificationSingleLineUI _viewerPrefab;
        [SerializeField] private string _defaultAlertSoundName;
        /// <summary>
        /// Compared each tick with the active child count; with 3, a fourth message stays queued
        /// until a line is returned to the pool.
        /// </summary>
        [Header("동시에 화면에 등장할 수 있는 시스템 메시지의 최대 갯수")]
        [SerializeField] private float _maxQueue;

        private UIComponentPool<NotificationSingleLineUI> _pool;

        private Transform ActivePivot => _activePivot;
        private Transform DeactivePivot => _deactivePivot;
        /// <summary>
        /// Counts every child of the active pivot, including any child without a viewer component.
        /// </summary>
        private float _activeCount => ActivePivot.childCount;

        private void Awake()
        {
            _pool = new UIComponentPool<NotificationSingleLineUI>(DeactivePivot, onCreate: () => Instantiate(_viewerPrefab), onReturn: (e) => e.ResetAll());
        }

        public override void Tick(float deltaTime)
        {
            // Push Viewer
            if (Queue.HasAny() && _activeCount < _maxQueue)
            {
                SystemMessageFormat message = Queue.Pull();
                // An invalid message is still taken out of the queue but shows nothing.
                if (message.IsValid)
                {
                    // Pulling leaves the viewer under the deactive pivot, so the reparenting below
                    // is what takes it out of the pool.
                    NotificationSingleLineUI viewer = _pool.Pulling();

                    viewer.transform.SetParent(ActivePivot);
                    viewer.transform.SetAsLastSibling();
                    viewer.SetText(message.Message);
                    viewer.gameObject.SetActive(true);
                    viewer.OnShow.Invoke();

                    if (string.IsNullOrEmpty(message.SoundName))
                    {
                        viewer.OnEmitSoundRequested.Invoke(_defaultAlertSoundName);
                    }
                    else
                    {
                        viewer.OnEmitSoundRequested.Invoke(message.SoundName);
                    }

                    if (_forceFadeOutOldMessageOnNewMessageArrive)
                    {
                        // The newest viewer was just made the last sibling, so this finds it and
                        // every other active viewer is forced into fade-out.
                        int index = FindLastIndex(predicate: (e) => e.GetComponent<NotificationSingleLineUI>() != null);
                        if (index >= 0)
                        {
                            ForEachActives<NotificationSingleLineUI>(onEach: (e) =>
                            {
                                if (e.transform.GetSiblingIndex() != index)
                                {
                                    e.ForceSetStep(NotificationSingleLineUI.ViewStep.FadeOut);
                                }
                            });
                        }
                    }
                }
            }

            // Progress somes
            for (int i = 0; i < ActivePivot.childCount; )
            {
                var viewer = ActivePivot.GetChild(i).GetComponent<NotificationSingleLineUI>();
                if (viewer != null)
                {
                    // Returning a viewer moves it away and shifts the next child into slot i, so i
                    // advances only when nothing was removed.
                    if (viewer.Progress(deltaTime) >= 1f)
                    {
                        _pool.Return(viewer);
                        continue;
                    }
                }
                ++i;
            }
        }

        public override void Clear()
        {
            for (int i = 0; i < ActivePivot.childCount;)
            {
                NotificationSingleLineUI viewer = ActivePivot.GetChild(i).GetComponent<NotificationSingleLineUI>();
                if (viewer != null)
                {
                    // Each line is run to its end before pooling; Return moves it out, so the same
                    // index is read again, while children without a viewer are stepped over.
                    viewer.ForeEnd();
                    _pool.Return(viewer);
                }
                else
                {
                    ++i;
                }
            }
        }

        public override void OnPull(Priority priority) { }
        public override void OnSubmit(Priority priority) { }

        /// <summary>
        /// Scans from the last child backwards and returns the sibling index of the first match, or
        /// -1 when there is no predicate or no match.
        /// </summary>
        protected int FindLastIndex(System.Func<Transform, bool> predicate)
        {
            if (predicate == null)
            {
                return -1;
            }

            for (int i = ActivePivot.childCount - 1; i >= 0; --i)
            {
                if (predicate.Invoke(ActivePivot.GetChild(i)))
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// Calls onEach for each active child that has T, in sibling order.
        /// </summary>
        protected void ForEachActives<T>(System.Action<T> onEach) where T : Component
        {
            for (int i = 0; i < ActivePivot.childCount; ++i)
            {
                T component = ActivePivot.GetChild(i).GetComponent<T>();
                if (component != null && onEach != null)
                {
                    onEach.Invoke(component);
                }
            }
        }
    }
}

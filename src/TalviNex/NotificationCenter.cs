/*
 * Routes game notifications from any caller to on-screen presenters, keyed by NotificationPath and
 * by argument type. A prefab copy is created from Resources before the first scene loads and
 * survives scene changes. In Awake it registers one GameNotification per path, each wrapping its
 * serialized presenter. Static Notify and Verify calls go through Instance to FindMatch, which
 * picks, among the notifications registered for a path, the first whose argument type is exactly
 * T. Update ticks every registered notification once per frame. _notificationServices holds
 * indexes into _notifications, and the shown code only ever appends to either.
 */
using UnityEngine;
using System.Collections.Generic;

namespace TalviNex
{
    public sealed class NotificationCenter : MonoBehaviour
    {
        [Header("시스템 알림")]
        [SerializeField] private SystemNotificationPresenter _systemNotificationPresenter;

        [Header("아이템 획득 알림")]
        [SerializeField] private AcquireNotificationPresenter _acquireNotificationPresenter;

        [Header("도감 등록 알림")]
        [SerializeField] private AcquireNotificationPresenter _registrationNotificationPresenter;

        [Header("퀘스트 알림")]
        [SerializeField] private LargeCenterNotificationPresenter _largeCenterNotificationPresenter;

        [Header("튜토리얼 알림")] [SerializeField]
        private TutorialNotificationPresenter _tutorialNotificationPresenter;

        [Header("노트 등록 알림")] [SerializeField]
        private AcquireNotificationPresenter _noteRegistrationNotificationPresenter;

        [Header("퀘스트 정보 알림")] [SerializeField]
        private QuestHeaderNotificationPresenter _questHeaderNotificationPresenter;

        [Header("설정 시스템 알림")] [SerializeField] 
        private SystemNotificationPresenter _settingSystemNotificationPresenter;
        /// <summary>
        /// Set by Initialize and otherwise lazily by Instance; Start destroys any copy that finds
        /// this already pointing at another object.
        /// </summary>
        private static NotificationCenter _singleInstance;

        /// <summary>
        /// Maps each path to positions in _notifications; one path can hold several entries, which
        /// FindMatch tells apart by their argument type.
        /// </summary>
        private SortedList<NotificationPath, List<int>> _notificationServices = new SortedList<NotificationPath, List<int>>();
        private List<GameNotification> _notifications = new List<GameNotification>();

        [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
        private static void Initialize()
        {
            // Awake of the new copy runs inside Instantiate, before this assignment, so its
            // registrations are done by the time the field is set.
            _singleInstance = (Instantiate(Resources.Load("Notification")) as GameObject).GetComponent<NotificationCenter>();
        }

        private void Awake()
        {
            // Detaching comes first because DontDestroyOnLoad only keeps root objects alive across
            // scene loads.
            if (transform.parent != null)
            {
                transform.SetParent(null, false);
            }

            DontDestroyOnLoad(gameObject);
            AddNotification(path: NotificationPath.SystemMessage, new GameNotification<SystemMessageFormat>(_systemNotificationPresenter, GameNotification.UpdateMode.NormalUpdate));
            AddNotification(path: NotificationPath.AcquirementItemMessage, new GameNotification<IAcquireMessageFormat>(_acquireNotificationPresenter, GameNotification.UpdateMode.NormalUpdate));
            AddNotification(path: NotificationPath.RegistrationMessage, new GameNotification<IAcquireMessageFormat>(_registrationNotificationPresenter, GameNotification.UpdateMode.NormalUpdate));
            AddNotification(path: NotificationPath.LargeCenterMessage, new GameNotification<INotificationArgument>(_largeCenterNotificationPresenter, GameNotification.UpdateMode.NormalUpdate));
            AddNotification(path: NotificationPath.TutorialMessage, new GameNotification<INotificationArgument>(_tutorialNotificationPresenter, GameNotification.UpdateMode.NormalUpdate));
            AddNotification(path: NotificationPath.NoteRegistrationMessage, new GameNotification<IAcquireMessageFormat>(_noteRegistrationNotificationPresenter, GameNotification.UpdateMode.NormalUpdate));
            AddNotification(path: NotificationPath.QuestHeaderMessage, new GameNotification<QuestHeaderMessageFormat>(_questHeaderNotificationPresenter, GameNotification.UpdateMode.NormalUpdate));
            // Only the settings path ticks on unscaled time, so its messages keep advancing while
            // Time.timeScale is zero, for example in a paused menu.
            AddNotification(path: NotificationPath.SettingSystemMessage, new GameNotification<SystemMessageFormat>(_settingSystemNotificationPresenter, GameNotification.UpdateMode.UnscaledUpdate));
        }

        private void Start()
        {
            // A second copy, such as one placed in a scene, has already run its own Awake and
            // registrations, and is removed here once it sees the instance created by Initialize.
            if (_singleInstance != null && _singleInstance != this)
            {
                Destroy(gameObject);
            }
        }

        private void Update()
        {
            foreach (var notification in _notifications)
            {
                if (notification.TickUpdateMode == GameNotification.UpdateMode.NormalUpdate)
                {
                    notification.Tick(UnityEngine.Time.deltaTime);
                }
                else
                {
                    notification.Tick(UnityEngine.Time.unscaledDeltaTime);
                }
            }
        }

        /// <summary>
        /// Falls back to a scene search when the field is unset or its object was destroyed, since
        /// a destroyed Unity object compares equal to null.
        /// </summary>
        private static NotificationCenter Instance
        {
            get
            {
                if (_singleInstance == null)
                {
                    _singleInstance = FindObjectOfType<NotificationCenter>();
                }
                return _singleInstance;
            }
        }

        /// <summary>
        /// Each returns false when no notification for the path has argument type exactly T; for
        /// example Notify&lt;TutorialMessageFormat&gt;(NotificationPath.TutorialMessage, ...)
        /// returns false because that path was registered as
        /// GameNotification&lt;INotificationArgument&gt;, so the data must be passed typed as
        /// INotificationArgument.
        /// </summary>
        public static bool Notify<T>(NotificationPath path, Priority priority, T data) where T : INotificationArgument => Instance.Submit(path, priority, data);
        public static bool Verify<T>(NotificationPath path) where T : INotificationArgument => Instance.ClearNotifications<T>(path);
        public static bool Verify<T>(NotificationPath path, Priority priority) where T : INotificationArgument => Instance.ClearNotifications<T>(path, priority);
        public static void VerifyAll() => Instance.ClearNotificationsAll();

        public bool IsFormatSupported<T>(NotificationPath path) where T : INotificationArgument
        {
            return FindMatch<T>(path) != null;
        }

        public bool Submit<T>(NotificationPath path, Priority priority, T data) where T : INotificationArgument
        {
            var match = FindMatch<T>(path);
            if (match != null)
            {
                match.Submit(data, priority);
                return true;
            }
            return false;
        }

        bool ClearNotifications<T>(NotificationPath path) where T : INotificationArgument
        {
            var match = FindMatch<T>(path);
            if (match != null)
            {
                match.ClearAll();
                return true;
            }
            return false;
        }

        bool ClearNotifications<T>(NotificationPath path, Priority priority) where T : INotificationArgument
        {
            var match = FindMatch<T>(path);
            if (match != null)
            {
                // Drops queued entries of this priority first, then lets the presenter decide
                // whether what it shows belongs to that priority.
                match.ClearQueue(priority);
                match.ClearPresenter(priority);
                return true;
            }
            return false;
        }

        void ClearNotificationsAll()
        {
            foreach (var notification in _notifications)
            {
                notification.ClearAll();
            }
        }

        GameNotification<T> FindMatch<T>(NotificationPath path) where T : INotificationArgument
        {
            foreach (var notification in FindNotifications(path))
            {
                // Generic classes are invariant, so this test matches only the exact T the
                // notification was created with, never a base type or interface of it.
                if (notification is GameNotification<T> match)
                {
                    return match;
                }
            }
            return null;
        }

        internal void AddNotification<T>(NotificationPath path, GameNotification<T> gameNotification) where T : INotificationArgument
        {
            if (!_notifications.Contains(gameNotification))
            {
                _notifications.Add(gameNotification);

                // After Add the object is the last element, so this is its new index; with eight
                // entries already stored, the ninth gets index 8. The Contains check above keeps
                // one object from being stored twice.
                int foundIndex = _notifications.LastIndexOf(gameNotification);

                if (!_notificationServices.ContainsKey(path))
                {
                    _notificationServices.Add(path, new List<int>());
                }

                List<int> containerList = _notificationServices[path];

                if (!containerList.Contains(foundIndex))
                {
                    containerList.Add(foundIndex);
                }
            }
        }

        /// <summary>
        /// Lazily yields the path's notifications in registration order; an unregistered path
        /// yields nothing, which FindMatch turns into null.
        /// </summary>
        internal IEnumerable<GameNotification> FindNotifications(NotificationPath path)
        {
            if (!_notificationServices.ContainsKey(path))
            {
                yield break;
            }

            var indexes = _notificationServices[path];

            for (int i = 0; i < indexes.Count; ++i)
            {
                yield return _notifications[indexes[i]];
            }
        }
    }
}

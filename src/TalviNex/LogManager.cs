namespace TalviNex
{
    /// <summary>
    /// 로그를 관리하는 시스템.
    /// <para>로그 schema를 분석이 필요한 곳에 전달하여 로그를 기록하고,</para>
    /// <para>로그를 파일로 저장하는 기능을 담당한다.</para>
    /// </summary>
    public static class LogManager
    {
        private static bool _isUserInChina = false;
        private static readonly InGameLogStorage _inGameLogStorage = new();
        private static readonly GlobalLogStorage _globalLogStorage = new();
        
        public static event System.Action<ILogSchema> OnLogWritten;
        public static event System.Action OnLogSaved;

        /// <summary>
        /// 연결된 Jsonl 파일이 있는, In-Game 로그 저장소 보류 경로.
        /// </summary>
        public static string InGameLogPendingPath { get; private set; }

        /// <summary>
        /// 연결된 Jsonl 파일이 있는, 글로벌 로그 저장소 보류 경로.
        /// </summary>
        public static string GlobalLogPendingPath { get; private set; }

        /// <summary>
        /// 글로벌 로그 저장소 보류 파일 이름.
        /// </summary>
        public static string GlobalLogPendingFileName { get; private set; }

        /// <summary>
        /// 이 메서드는 초기화 단계에서 가장 먼저 호출된다.
        /// </summary>
        [UnityEngine.RuntimeInitializeOnLoadMethod(UnityEngine.RuntimeInitializeLoadType.SubsystemRegistration)]
        private static void Initialize()
        {
            // Static state survives a play session when domain reload is off, so handlers from an
            // earlier run are dropped here before anything subscribes.
            OnLogWritten = null;
            OnLogSaved = null;
            InGameLogPendingPath = _inGameLogStorage.PendingPath;
            GlobalLogPendingPath = _globalLogStorage.PendingPath;
            GlobalLogPendingFileName = _globalLogStorage.PendingFileName;
        }

        /// <summary>
        /// 이 메서드는 씬 로드 이후 호출된다.<br/>
        /// 로그 수집 시스템 전체에서 공통으로 사용할 값을 미리 셋업한다.
        /// </summary>
        [UnityEngine.RuntimeInitializeOnLoadMethod]
        private static void DetermineUserInChina()
        {
            // Runs after scene load, so logs written before this point are buffered and then
            // cleared below if the region check is positive.
            _isUserInChina = LocationChecker.IsUserInChina();

            if (_isUserInChina)
            {
                UnityEngine.Debug.Log($"[{nameof(LogManager)}] 중국 지역에서 접속한 사용자 입니다." +
                                       "모든 데이터 분석 기능을 사용 중지 처리합니다.");

                // Both buffers are emptied so that anything collected before the check is never
                // saved.
                Clear<InGameLogStorage>();
                Clear<GlobalLogStorage>();
            }
        }

        /// <summary>
        /// 사용된 로그의 스키마를 받아 분류해 저장하는 메서드.
        /// </summary>
        public static void Write(ILogSchema log)
        {
            if (_isUserInChina)
                return;

            switch (log)
            {
                case InGameLogSchema ingameLog:
                    _inGameLogStorage.Write(ingameLog);
                    break;
                
                case GlobalLogSchema globalLog:
                    _globalLogStorage.Write(globalLog);
                    break;
            }
            // Logged for every schema, including ones matching neither storage type; those are not
            // stored but still raise OnLogWritten.
            UnityEngine.Debug.Log($"[{nameof(LogManager)}]: {JsonlLogWriter.ConvertToJsonLine(log)}");
            OnLogWritten?.Invoke(log);
        }

        /// <summary>
        /// InG 로그 저장소의 로그를 Jsonl로 저장하는 메서드.
        /// </summary>
        public static void SaveInGameLogs(string saveFileID)
        {
            if (_isUserInChina)
                return;

            // Must be set before Save, because the group folder, pending file name and each log's
            // CurrentSaveFileID are all read from it during the save.
            _inGameLogStorage.SaveFileID = saveFileID;
            _inGameLogStorage.Save();

            OnLogSaved?.Invoke();
        }

        /// <summary>
        /// 글로벌 로그 저장소의 로그를 Jsonl로 저장하는 메서드.
        /// </summary>
        public static void SaveGlobalLogs()
        {
            if (_isUserInChina)
                return;

            _globalLogStorage.Save();

            OnLogSaved?.Invoke();
        }

        /// <summary>
        /// Only the two concrete storage types are recognised; any other ILogStorage type only logs
        /// an error.
        /// </summary>
        public static void Clear<T>() where T : ILogStorage
        {
            if (typeof(T) == typeof(InGameLogStorage))
                _inGameLogStorage.Clear();

            else if (typeof(T) == typeof(GlobalLogStorage))
                _globalLogStorage.Clear();

            else
                UnityEngine.Debug.LogError($"[{nameof(LogManager)}] 확인 되지 않은 로그 저장소 타입을 제거하려고 했습니다.");
        }
    }
}

/*
 * Project-wide layer masks for grabbing are served through a lazily resolved singleton. The
 * settings asset is loaded from Resources during subsystem registration, and Instance loads it
 * again whenever the cached reference is missing. If no asset exists, a warning is logged and an
 * in-memory instance with default masks is used, so Instance never returns null.
 */
using UnityEngine;
using NaughtyAttributes;

namespace TalviNex.Grabbing.Data
{
    using Layered2DSystem;

    public class GrabbingSettings : ScriptableObject
    {
        public const string ASSET_MENU_PATH = "TalviNex/Grabbing (오브젝트 들기)/";
        public const string MODULE_TYPE_NAME = nameof(Core);
        /// <summary>
        /// Resolves to "TalviNex/Core/GrabbingSettings" under a Resources folder; renaming any of
        /// these names moves the path and the asset stops loading.
        /// </summary>
        public const string ASSET_PATH = nameof(TalviNex) + "/" + MODULE_TYPE_NAME + "/" + nameof(GrabbingSettings);


        private static GrabbingSettings _instance;


        [SerializeField, Label("스냅 감지 레이어")]
        [Tooltip("오브젝트를 내려놓을 때 스캔하는 과정에서 스냅 기능을 감지 할 레이어를 지정합니다." +
            "\n스냅 컴포넌트와 트리거 콜라이더가 있는 게임 오브젝트는 모두 여기에 해당하는 레이어로 설정되어야 감지됩니다.")]
        private LayerMask _snapTriggerMask;
        [SerializeField, Label("행동 및 이벤트 감지 레이어")]
        [Tooltip("오브젝트가 들어오거나 물건을 들고 내려놓는 등의 동작을 감지 할 레이어를 지정합니다." +
            "\n감지 컴포넌트와 트리거 콜라이더가 있는 게임 오브젝트는 모두 여기에 해당하는 레이어로 설정되어야 감지됩니다.")]
        private LayerMask _eventTriggerMask;


        public static GrabbingSettings Instance
        {
            get
            {
                // This covers reads made before the load hook has run, and reads made after the
                // cached object was destroyed.
                if (!_instance)
                {
                    Initialize();
                }


                return _instance;
            }
        }
        /// <summary>
        /// Each read goes through Instance, so both masks come from whichever settings object is
        /// currently cached.
        /// </summary>
        public static LayerMask SnapTriggerMask => Instance._snapTriggerMask;
        public static LayerMask EventTriggerMask => Instance._eventTriggerMask;


        /// <summary>
        /// SubsystemRegistration runs before the first scene loads, which also resets the static
        /// cache at the start of each play session when domain reload is disabled.
        /// </summary>
        [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.SubsystemRegistration)]
        private static void Initialize()
        {
            _instance = Resources.Load<GrabbingSettings>(ASSET_PATH);

            if (!_instance)
            {
                Debug.LogWarning("[" + nameof(GrabbingSettings) + "] 프로젝트 설정에서 "
                    + nameof(Grabbing) + " 모듈을 설정해주세요.");
                // The fallback is never saved as an asset, so the warning appears again in every
                // session until a real asset exists at ASSET_PATH.
                _instance = CreateInstance<GrabbingSettings>();
            }
        }
    }
}

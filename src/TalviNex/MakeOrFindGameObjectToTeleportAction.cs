/*
 * Copies its inspector settings into a new MakeOrFindGameObjectTeleporter and runs it
 * synchronously. It then calls _onTeleportEnded, passing the teleporter's SpawnedObject as the
 * instigator so the callbacks act on the object that was found or spawned. No teleporter state is
 * kept between calls.
 */
using GameplayIngredients;
using GameplayIngredients.Actions;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace TalviNex
{
    /// <summary>
    /// 프리팹을 생성하거나 대상을 이동시키거나 이름으로 오브젝트 찾기
    /// </summary>
    [Callable("Game Objects", "Actions/ic-action-teleport.png")]
    public class MakeOrFindGameObjectToTeleportAction : ActionBase
    {
        /// <summary>
        /// By default the cinematic signal is Activate.
        /// </summary>
        public MakeOrFindGameObjectTeleporter.CinematicSignalType CinematicSignal = MakeOrFindGameObjectTeleporter.CinematicSignalType.Activate;
        public MakeOrFindGameObjectTeleporter.PositionModeType PositionMode;
        public Vector3 PositionVector = Vector3.zero;
        public GameObject PrefabToFindOrSpawn;
        public string SceneToTeleport;
        public string PositionName;

        [Space]
        [SerializeField]
        private Callable[] _onTeleportEnded;

        private void OnValidate()
        {
            // This editor-time check only logs an error when no prefab is set; Execute still runs
            // without one.
            if (PrefabToFindOrSpawn == null) 
                Debug.LogError("텔레포트할 오브젝트를 입력한 배열이나 Instigator를 텔레포트하도록 사용 둘 중 하나는 값이 입력되어 있어야 합니다.");
        }

        public override void Execute(GameObject instigator = null)
        {
            MakeOrFindGameObjectTeleporter teleporter = new MakeOrFindGameObjectTeleporter
            {
                CinematicSignal = CinematicSignal,
                PositionMode = PositionMode,
                PositionName = PositionName,
                PositionVector = PositionVector,
                SceneToTeleport = SceneToTeleport,
                PrefabToFindOrSpawn = PrefabToFindOrSpawn,
            };
            
            teleporter.Execute();
            
            // The callbacks receive SpawnedObject rather than the instigator that was passed to
            // Execute.
            Callable.Call(_onTeleportEnded, teleporter.SpawnedObject);
        }
    }
}

/*
 * Execute finds an object named like the prefab, or instantiates the prefab when none is found. It
 * then moves the object according to PositionMode and sets its active state according to
 * CinematicSignal. The search is limited to scenes related to SceneToTeleport when one is named.
 * SpawnedObject keeps the last result, whether found or spawned.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace TalviNex
{
    /// <summary>
    /// Finds the object named like the prefab in the target scene (or anywhere), spawns the prefab there when it
    /// is missing, moves it to a named spot or a position, and activates or deactivates it for the cinematic.
    /// </summary>
    public class MakeOrFindGameObjectTeleporter
    {
        public enum CinematicSignalType
        {
            None,
            Activate,
            Deactivate,
        }

        public enum PositionModeType
        {
            /// <summary>The object named PositionName in the target scene(s), or anywhere without one.</summary>
            PositionName,
            /// <summary>PositionVector as it is.</summary>
            PositionVector,
            /// <summary>Where the object already is.</summary>
            Keep,
        }

        /// <summary>
        /// None leaves the active state unchanged.
        /// </summary>
        public CinematicSignalType CinematicSignal = CinematicSignalType.Activate;
        public PositionModeType PositionMode;
        public string PositionName;
        /// <summary>
        /// Only read in PositionVector mode.
        /// </summary>
        public Vector3 PositionVector;
        /// <summary>
        /// Empty means the object and the position are searched for everywhere.
        /// </summary>
        public string SceneToTeleport;
        public GameObject PrefabToFindOrSpawn;

        public GameObject SpawnedObject { get; private set; }

        public void Execute()
        {
            if (PrefabToFindOrSpawn == null)
            {
                Debug.LogError($"[{nameof(MakeOrFindGameObjectTeleporter)}] 찾거나 생성할 프리팹이 없습니다.");
                return;
            }

            SpawnedObject = FindOrSpawn();
            // A null result stops Execute, so no move or activation happens.
            if (SpawnedObject == null)
                return;

            switch (PositionMode)
            {
                case PositionModeType.PositionName:
                    // A missing position is only logged, and the object stays where it was but is
                    // still activated or deactivated below.
                    if (TryFindPosition(PositionName, out var position))
                        SpawnedObject.transform.position = position;
                    else
                        Debug.LogWarning($"[{nameof(MakeOrFindGameObjectTeleporter)}] '{PositionName}' 위치를 찾을 수 없습니다.");
                    break;
                // Keep has no case, so the position is left as it is.
                case PositionModeType.PositionVector:
                    SpawnedObject.transform.position = PositionVector;
                    break;
            }

            switch (CinematicSignal)
            {
                case CinematicSignalType.Activate:
                    SpawnedObject.SetActive(true);
                    break;
                case CinematicSignalType.Deactivate:
                    SpawnedObject.SetActive(false);
                    break;
            }
        }

        private GameObject FindOrSpawn()
        {
            string objectName = PrefabToFindOrSpawn.name;
            // Takes the first match when several objects share the name.
            GameObject found = !string.IsNullOrEmpty(SceneToTeleport)
                ? Utility.Utility.FindGameObjectsWithNameInRelatedScenes(SceneToTeleport, objectName).FirstOrDefault()
                : Utility.Utility.FindFromAllGameObjects(objectName);
            if (found != null)
                return found;

            var instance = Object.Instantiate(PrefabToFindOrSpawn);
            // Instantiate appends "(Clone)". Restoring the prefab name lets the next Execute find
            // this instance instead of spawning another.
            instance.name = objectName;
            if (!string.IsNullOrEmpty(SceneToTeleport))
            {
                var scene = SceneManager.GetSceneByName(SceneToTeleport);
                // If the scene is not loaded, the instance stays in the active scene where
                // Instantiate put it.
                if (scene.IsValid() && scene.isLoaded)
                    SceneManager.MoveGameObjectToScene(instance, scene);
            }

            return instance;
        }

        private bool TryFindPosition(string positionName, out Vector3 position)
        {
            position = default;
            if (string.IsNullOrEmpty(positionName))
                return false;

            var target = !string.IsNullOrEmpty(SceneToTeleport)
                ? Utility.Utility.FindGameObjectsWithNameInRelatedScenes(SceneToTeleport, positionName).FirstOrDefault()
                : GameObject.Find(positionName);
            if (target == null)
                return false;

            position = target.transform.position;
            return true;
        }
    }
}

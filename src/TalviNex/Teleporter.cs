/*
 * Moves a GameObject to a destination, optionally into another loaded scene. The destination is
 * given either as a position or as the name of another object. An object destination is first
 * turned into a position by FindObject and rewrapped as a vector payload, so both kinds of request
 * end in the private Teleport. That method detaches the object, moves and reparents it into the
 * scene, places it, then raises completion events.
 */
#region

using System.Linq;
using NodeCanvas.Framework;
using TalviNex.Utility;
using UnityEngine;
using UnityEngine.SceneManagement;
using Object = UnityEngine.Object;

#endregion

namespace TalviNex
{
    public static class Teleporter
    {
        /// <summary>
        /// Returns the position used. It returns null when the destination object is not found or
        /// when Data is neither payload type.
        /// </summary>
        public static Vector3? Teleport(TeleportData teleportData)
        {
            Vector3? result = null;

            if (teleportData.Data is TeleportMetaDataWithObject withName)
            {
                if (FindObject(withName.TeleportPositionObjectName, out result,
                        withName.TeleportPositionObjectTag, withName.SceneToTeleport))
                {
                    // FindObject always sets result when it returns true, so reading Value here
                    // holds a position.
                    Teleport(new TeleportMetaDataWithVector(withName.ObjectToTeleport, result.Value,
                        withName.SceneToTeleport, withName.UseRigidbody));
                }
                else
                {
                    Debug.LogWarning(
                        $"[텔레포트_실패] 텔레포트 목적지인 {withName.TeleportPositionObjectName}을 찾을 수 없었습니다.");
                }
            }
            else if (teleportData.Data is TeleportMetaDataWithVector withVector)
            {
                Teleport(withVector);
                result = withVector.PositionToTeleport;
            }

            return result;
        }

        private static void Teleport(TeleportMetaDataWithVector data)
        {
            GameObject objectToTeleport = data.ObjectToTeleport;
            string sceneToTeleport = data.SceneToTeleport;
            Vector3 positionToTeleport = data.PositionToTeleport;
            bool useRigidbody = data.UseRigidbody;
            // Set only when a valid scene is found. It decides whether the player gets the
            // level-change message.
            var isMovingToOtherScene = false;

            //씬을 무시하고 이전 오브젝트를 따라다니지 않도록 부모 삭제.
            if (objectToTeleport.transform.parent != null) objectToTeleport.transform.parent = null;

            // A null or empty scene name keeps the object in its current scene and only changes
            // its position.
            if (!string.IsNullOrEmpty(sceneToTeleport))
            {
                Scene scene = SceneManager.GetSceneByName(sceneToTeleport);

                // If no scene with that name is found, the move and reparenting are skipped, but
                // the position is still applied.
                if (scene.IsValid())
                {
                    // Unity moves only root objects between scenes, which is why the parent is
                    // cleared above. Reparenting into the new scene happens after the move.
                    SceneManager.MoveGameObjectToScene(objectToTeleport, scene);
                    MakeAsChildOfGameLevelIfItsNotAPlayer(objectToTeleport, scene);
                    isMovingToOtherScene = true;
                }
            }

            // Assigning a Vector3 to the Vector2 body position drops z. The transform path below
            // keeps z.
            if (useRigidbody && objectToTeleport.TryGetComponent(out Rigidbody2D rb))
            {
                rb.position = positionToTeleport;
            }
            else
            {
                objectToTeleport.transform.position = positionToTeleport;
            }

            //플레이어가 다른 씬으로 이동했을 경우 게임 레벨 변경 메시지 전달.
            if (isMovingToOtherScene && objectToTeleport.CompareTag("Player"))
                objectToTeleport.SendMessage("OnGameLevelChanged", SendMessageOptions.DontRequireReceiver);

            Debug.Log($"[텔레포터] {objectToTeleport.name}의 위치를 {positionToTeleport}로 이동 완료.");

            // Tells an attached NodeCanvas graph that the move has finished.
            if (objectToTeleport.TryGetComponent(out GraphOwner graphOwner))
                graphOwner.SendEvent("SceneMoveEnd");
            // Unlike the level-change message, this uses SendMessage's default option, which
            // expects a receiver.
            objectToTeleport.SendMessage("OnTeleportCompleted");
        }

        /// <summary>
        /// An object named "Ellie" is left at the scene root. Other objects go under "Environment"
        /// if it exists, else under "PositionSetter", else stay at the root.
        /// </summary>
        private static void MakeAsChildOfGameLevelIfItsNotAPlayer(GameObject gameObject, Scene scene)
        {
            if (string.Equals(gameObject.name, "Ellie")) return;

            // 만약 이동하려는 오브젝트가 새로운 씬의 게임 레벨 아래에 있어야 하는 경우, 해당 오브젝트를 게임 레벨의 자식으로 설정합니다.
            GameObject environmentObject = Utility.Utility.FindGameObjectInScene("Environment", scene);
            if (environmentObject != null)
            {
                gameObject.transform.SetParent(environmentObject.transform);
                return;
            }

            GameObject positionSetterObject = Utility.Utility.FindGameObjectInScene("PositionSetter", scene);
            if (positionSetterObject != null) gameObject.transform.SetParent(positionSetterObject.transform);
        }

        /// <summary>
        /// Picks one of three searches. With both scene and tag, it matches tagged objects by exact
        /// name and scene name. With a scene only, it takes the first result of the Utility search.
        /// Otherwise, including a tag with no scene, it uses GameObject.Find and ignores the tag.
        /// </summary>
        private static bool FindObject(string name, out Vector3? result, string tag = null,
            string sceneName = null)
        {
            if (!string.IsNullOrEmpty(sceneName) && !string.IsNullOrEmpty(tag))
            {
                // Only active tagged objects are returned, so an inactive destination is not
                // found.
                GameObject[] objects = GameObject.FindGameObjectsWithTag(tag);
                foreach (GameObject obj in objects)
                    if (obj.name == name && obj.scene.name == sceneName)
                    {
                        result = obj.transform.position;
                        return true;
                    }

                result = null;
                return false;
            }

            GameObject targetInstance;
            if (!string.IsNullOrEmpty(sceneName) && string.IsNullOrEmpty(tag))
            {
                targetInstance = Utility.Utility.FindGameObjectsWithNameInRelatedScenes(sceneName, name)
                    .FirstOrDefault();
            }
            else
            {
                targetInstance = GameObject.Find(name);
            }

            // Unity's bool conversion treats a destroyed object the same as null.
            if (targetInstance)
            {
                result = targetInstance.transform.position;
                return true;
            }

            result = null;
            return false;
        }
    }

    /// <summary>
    /// Holds the fields shared by both payloads: the object to move, the optional target scene, and
    /// whether to move the object through its Rigidbody2D.
    /// </summary>
    public class TeleportMetaData
    {
        public GameObject ObjectToTeleport;
        public string SceneToTeleport;
        public bool UseRigidbody;

        public TeleportMetaData(GameObject objectToTeleport, string sceneToTeleport = null, bool useRigidbody = false)
        {
            ObjectToTeleport = objectToTeleport;
            SceneToTeleport = sceneToTeleport;
            UseRigidbody = useRigidbody;
        }
    }

    /// <summary>
    /// The destination is an exact position.
    /// </summary>
    public class TeleportMetaDataWithVector : TeleportMetaData
    {
        public Vector3 PositionToTeleport;

        public TeleportMetaDataWithVector(GameObject objectToTeleport, Vector3 positionToTeleport, string sceneToTeleport = null,
            bool useRigidbody = false) : base(objectToTeleport, sceneToTeleport, useRigidbody)
        {
            PositionToTeleport = positionToTeleport;
        }
    }

    public class TeleportMetaDataWithObject : TeleportMetaData
    {
        /// <summary>
        /// A name that FindObject resolves to that object's current position at the moment of the
        /// call.
        /// </summary>
        public string TeleportPositionObjectName;
        public string TeleportPositionObjectTag;

        public TeleportMetaDataWithObject(GameObject objectToTeleport, string teleportPositionObjectName,
            string teleportPositionObjectTag = null,
            string sceneToTeleport = null, bool useRigidbody = false) : base(objectToTeleport,
            sceneToTeleport, useRigidbody)
        {
            TeleportPositionObjectName = teleportPositionObjectName;
            TeleportPositionObjectTag = teleportPositionObjectTag;
        }
    }
}

/*
 * Static dialogue commands, registered with LuaMethod, that drive an ObjectGrabber found in the
 * scene by GameObject name. They can make it grab either a scene object or a fresh instance of a
 * Resources prefab, make it release, and test the held object's name. The two Try helpers do the
 * lookups, log an error on failure and return false, so each command silently stops. Instances
 * spawned from Resources are recorded in a shared static list. A later ReleaseObject call through
 * these commands destroys them, so spawning and releasing are meant to be paired.
 */
using System.Collections.Generic;
using UnityEngine;

namespace TalviNex.Grabbing.DialogueSystem
{
    /// <summary>
    /// <see cref="ObjectGrabber"/> 제어를 수행할 수 있는 대화 적용 명령어를 담은 클래스
    /// </summary>
    public static class ObjectGrabberLuaCommands
    {
        /// <summary>
        /// A const is used because the same text feeds the Obsolete attribute, which needs a
        /// compile-time constant, and the runtime warning in HoldObject.
        /// </summary>
        private const string OBSOLETE_HOLD_OBJECT = "[" + nameof(ObjectGrabberLuaCommands) + "] " + nameof(HoldObject) + "는 더 이상 사용되지 않습니다, " +
            "대신 " + nameof(GrabObjectInResource) + "을 사용하세요.";

        #region LuaMethods
        /// <summary>
        /// Grabber에 Resources 내 Prefab을 들게 합니다.
        /// </summary>
        [LuaMethod("GrabObjectInResource")]
        public static void GrabObjectInResource(string grabberName, string grabResourceName, bool allowRelease = true)
        {
            // Logged on every call, before any lookup, so it appears even when the call then
            // fails.
            Debug.LogWarning($"[{nameof(ObjectGrabberLuaCommands)}.{nameof(GrabObjectInResource)}] " +
                $"'{grabResourceName}'을 Resources에서 찾고 있습니다, " +
                $"가능하다면 {nameof(GrabObject)} 명령어를 통해 씬 내에 미리 배치 된 요소를 사용하는 것을 권장합니다.");

            // The grabber is resolved first, so a missing grabber returns before any prefab is
            // instantiated.
            if (!TryFindComponentInScene(grabberName, out ObjectGrabber grabber)) return;
            if (!TryInstantiateComponentInResource(grabResourceName, out GrabbableObject grabResource)) return;

            // Recording the instance is what lets ReleaseObject destroy it later; releasing it any
            // other way leaves it in the list and in the scene.
            _instancedGrabbableObjectResources.Add(grabResource);

            // PlayableObjectGrabberControlActionTask reads this flag and turns off its release
            // input while it is false.
            grabber.AllowRelease = allowRelease;

            grabber.Grab(grabResource);
        }

        /// <summary>
        /// Grabber에 씬 내 Object를 들게 합니다.
        /// </summary>
        [LuaMethod("GrabObject")]
        public static void GrabObject(string grabberName, string grabObjectName, bool allowRelease = true)
        {
            // Both names go through GameObject.Find, and nothing is instantiated or recorded, so
            // releasing this object never destroys it.
            if (!TryFindComponentInScene(grabberName, out ObjectGrabber grabber)) return;
            if (!TryFindComponentInScene(grabObjectName, out GrabbableObject grabbableObject)) return;

            grabber.AllowRelease = allowRelease;

            grabber.Grab(grabbableObject);
        }

        /// <summary>
        /// Grabber가 들고 있는 물체를 놓습니다.
        /// </summary>
        [LuaMethod("ReleaseObject")]
        public static void ReleaseObject(string grabberName)
        {
            if (!TryFindComponentInScene(grabberName, out ObjectGrabber grabber)) return;
            if (!grabber.IsGrabbing) return;

            // Kept in a local so the list check below uses the object held at call time, whatever
            // GrabbingObject reports after the release.
            GrabbableObject grabbingObject = grabber.GrabbingObject;

            // The flag is set to true and left true afterwards, so a grab made with allowRelease
            // false is unlocked from this point on.
            grabber.AllowRelease = true;

            // The release result is discarded, so the destroy step below runs whether or not the
            // release succeeded.
            grabber.ForceRelease(out _);

            // Resources에서 로드한 물체의 경우 놓기를 하면 파기
            if (_instancedGrabbableObjectResources.Contains(grabbingObject))
            {
                _instancedGrabbableObjectResources.Remove(grabbingObject);
                // Removed from the list first; Unity's Destroy takes effect at the end of the
                // frame.
                Object.Destroy(grabbingObject.gameObject);
            }
        }

        /// <summary>
        /// Grabber가 들고 있는 물체의 이름을 비교합니다. 
        /// </summary>
        [LuaMethod("CompareGrabbingName")]
        public static bool CompareGrabbingName(string grabberName, string compareName) 
        {
            // A missing grabber and empty hands both yield false, so a Lua condition cannot tell
            // them apart.
            if (!TryFindComponentInScene(grabberName, out ObjectGrabber grabber)) return false;
            if (!grabber.IsGrabbing) return false;

            // Exact, case-sensitive match, and Unity names clones "Name(Clone)", so for a
            // Resources prefab named Box this returns false for "Box" while GrabbingNameContains
            // with "Box" returns true.
            return grabber.GrabbingObject.name == compareName;
        }

        /// <summary>
        /// Grabber가 들고 있는 물체의 이름에 문자열이 포함되어 있는지 확인합니다.
        /// </summary>
        [LuaMethod("GrabbingNameContains")]
        public static bool GrabbingNameContains(string grabberName, string containText) 
        {
            if (!TryFindComponentInScene(grabberName, out ObjectGrabber grabber)) return false;
            if (!grabber.IsGrabbing) return false;

            // Ordinal and case-sensitive; an empty containText is true for any held object.
            return grabber.GrabbingObject.name.Contains(containText);
        }

        [System.Obsolete(OBSOLETE_HOLD_OBJECT)]
        [LuaMethod("HoldObject")]
        public static void HoldObject(string name, string targetPrefabName)
        {
            Debug.LogWarning(OBSOLETE_HOLD_OBJECT);

            // Same as GrabObjectInResource with release locked.
            GrabObjectInResource(name, targetPrefabName, false);
        }
        #endregion

        #region UtilityMethods
        /// <summary>
        /// 씬 내에서 찾습니다.
        /// </summary>
        private static bool TryFindComponentInScene<T>(string findName, out T foundedComponent)
        {
            // GameObject.Find only returns active objects and also accepts a hierarchy path with
            // '/'.
            GameObject found = GameObject.Find(findName);
            if (!found)
            {
                foundedComponent = default;
                Debug.LogError($"[{nameof(ObjectGrabberLuaCommands)}] 씬 내에 '{findName}'이(가) 없습니다.");
                return false;
            }

            // Checks only the found object itself, not its children or parents.
            if (!found.TryGetComponent<T>(out foundedComponent))
            {
                Debug.LogError($"[{nameof(ObjectGrabberLuaCommands)}] {typeof(T).Name} 컴포넌트가 없습니다.");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Resources 내에서 찾아서, 찾으면 씬 내에 생성시킵니다. 
        /// </summary>
        private static bool TryInstantiateComponentInResource<T>(string resourceName, out T foundedComponent)
        {
            // The name is a path relative to a Resources folder; an asset that is not a GameObject
            // becomes null through the as cast.
            GameObject found = Resources.Load(resourceName) as GameObject;
            if (!found)
            {
                foundedComponent = default;
                Debug.LogError($"[{nameof(ObjectGrabberLuaCommands)}] Resources 내에 '{resourceName}'이(가) 없습니다.");
                return false;
            }

            // The component is checked on the prefab asset before cloning, so a prefab without it
            // is never instantiated.
            if (!found.TryGetComponent<T>(out foundedComponent))
            {
                Debug.LogError($"[{nameof(ObjectGrabberLuaCommands)}] {typeof(T).Name} 컴포넌트가 없습니다.");
                return false;
            }

            GameObject instantiated = Object.Instantiate(found);
            // The component is fetched again from the clone, because the one found above belongs
            // to the prefab asset.
            foundedComponent = instantiated.GetComponent<T>();
            return true;
        }
        #endregion

        // 디자이너가 들게 한 대상의 리스트
        // (Resources에서 로드해서 디자이너가 들게 한 대상은 내려 놓는 경우 파괴시켜야 하기 때문에 사용함)
        private static List<GrabbableObject> _instancedGrabbableObjectResources = new List<GrabbableObject>();
    }
}

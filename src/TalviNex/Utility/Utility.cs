/*
 * Static helpers for a 2D Unity game: scene lookups over build settings and loaded scenes,
 * hierarchy walks that collect or search GameObjects and components, geometry for rect–circle
 * overlap, angle snapping and nearest-point search, UI sizing at a fixed pixels-per-unit, and
 * conversions between an eight-way direction enum and vectors. Scene grouping hangs on
 * SceneNameSeparator: FindRelatedScenes treats all build scenes that share the text before it as
 * one group, and CheckAllRelatedScenesLoaded and FindGameObjectsWithNameInRelatedScenes start from
 * that list. The recursive GetAllChildren overloads feed the scene-wide searches.
 */
using Cinemachine;
using NaughtyAttributes;
using UnityEngine;
using UnityEngine.UI;

using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.IO;

using UnityEngine.SceneManagement;

namespace TalviNex.Utility
{
    public static class Utility
    {
        /// <summary>
        /// Eight directions that GetDirectionVector turns into unit vectors and GetVectorDirection
        /// turns back.
        /// </summary>
        public enum LookDirection { Left, Right, Up, Down, LeftUp, RightUp, LeftDown, RightDown }

        public enum VectorElement { X, Y, Z }

        /// <summary>
        /// Scene names are grouped by the text before this marker, so "Forest#1" and "Forest#2"
        /// both belong to the group "Forest".
        /// </summary>
        public const string SceneNameSeparator = "#";
        /// <summary>
        /// Reference pixels-per-unit that SetNativeSizeWithFixedReferencePixelPerUnits scales
        /// sprites against.
        /// </summary>
        public const float ABSOLUTE_PPU = 16f;
        public const string PALETTE_MAP_ASSET_NAME_POSTFIX = "_PaletteMap";
        public const string PALETTE_MAP_SECONDARY_TEXTURE_NAME = "_MapTex";

        /// <summary>
        /// 현재 게임 씬이 Build Setting에 포함되어 있는지 확인합니다 (디버깅용)
        /// </summary>
        /// <param name="sceneName">확인할 씬의 이름</param>
        /// <returns>확인 여부</returns>
        public static bool IsSceneExistsInBuildSettings(string sceneName)
        {
            // Only the file name without extension is compared, so the folder is ignored and a
            // scene in any folder with a matching name counts. A log line is written only when no
            // match is found.
            for (int i = 0; i < SceneManager.sceneCountInBuildSettings; ++i)
            {
                var path = SceneUtility.GetScenePathByBuildIndex(i);
                if (Path.GetFileNameWithoutExtension(path) == sceneName)
                    return true;
            }

            Debug.Log($"[씬 검사] {sceneName}은 빌드 세팅에 존재하지 않습니다.");
            return false;
        }

        /// <summary>
        /// 지정한 문자열 아래에 모든 씬을 찾습니다
        /// </summary>
        /// <param name="searchingSceneName">검색할 씬의 이름</param>
        /// <returns>검색한 결과</returns>
        public static List<string> FindRelatedScenes(string searchingSceneName, bool excludeSceneSelf = false, string separator = SceneNameSeparator)
        {
            // The query is cut down to its group name first: "Forest#2" becomes "Forest". Without
            // the separator the whole string is kept.
            searchingSceneName = searchingSceneName.Split(new[] { separator }, StringSplitOptions.None)[0];

            var output = new List<string>();
            for (int i = 0; i < SceneManager.sceneCountInBuildSettings; ++i)
            {
                var scenePath = SceneUtility.GetScenePathByBuildIndex(i);
                var sceneName = Path.GetFileNameWithoutExtension(scenePath);
                var validSceneName = sceneName.Split(new[] { separator }, StringSplitOptions.None)[0];

                // This compares the full scene name with the already-cut query, so
                // excludeSceneSelf drops only the scene named exactly like the group (for example
                // "Forest"), not "Forest#2" when that was the argument.
                if (sceneName == searchingSceneName && excludeSceneSelf)
                    continue;

                // Every build scene whose own group name matches is kept, in build-index order.
                if (validSceneName != searchingSceneName)
                    continue;

                output.Add(sceneName);
            }

            return output;
        }

        /// <summary>
        /// 지정한 문자열 아래에 있는 모든 씬들이 로드되었는지 확인합니다
        /// </summary>
        /// <param name="searchingSceneName">검색할 씬의 이름</param>
        /// <returns>아래 씬들이 로드되었는지의 여부</returns>
        public static bool CheckAllRelatedScenesLoaded(string searchingSceneName)
        {
            // This uses the default separator and keeps the base scene. When no related scene
            // exists, All over the empty list returns true.
            var sceneNames = FindRelatedScenes(searchingSceneName);

            return sceneNames.All(sceneName =>
            {
                // A scene that is not loaded gives an invalid Scene whose isLoaded is false, so
                // any unloaded member makes the result false.
                var scene = SceneManager.GetSceneByName(sceneName);

                return scene.isLoaded;
            });
        }

        /// <summary>
        /// 지정한 Transform의 하위에 있는 모든 Transform를 찾습니다
        /// </summary>
        /// <param name="parent">찾을 영역의 Transform</param>
        /// <param name="transforms">찾은 결과를 적용할 리스트</param>
        /// <param name="includeParent">부모를 포함할지의 여부</param>
        public static void GetAllChildren(Transform parent, ref List<Transform> transforms, bool includeParent = false)
        {
            // 부모를 포함하고자 하는 경우 해당 Transform을 추가
            if (includeParent)
                transforms.Add(parent);

            // 본인의 하위에 있는 모든 Transform을 검색
            foreach (Transform transform in parent)
            {
                // Depth-first, parent before children. Results are appended to the given list
                // without clearing it, so the list must be non-null.
                transforms.Add(transform);

                // The recursive call leaves includeParent false, so the child just added is not
                // added a second time.
                GetAllChildren(transform, ref transforms);
            }
        }

        /// <summary>
        /// 지정한 트랜스폼의 하위에 있는 모든 게임 오브젝트를 찾습니다
        /// </summary>
        /// <param name="parent">찾을 영역의 Transform</param>
        /// <param name="gameObjects">찾은 결과를 적용할 리스트</param>
        /// <param name="includeParent">부모를 포함할지의 여부</param>
        public static void GetAllChildren(Transform parent, ref List<GameObject> gameObjects, bool includeParent = false)
        {
            // 부모를 포함하고자 하는 경우 해당 Transform을 추가
            if (includeParent)
                gameObjects.Add(parent.gameObject);

            // 본인의 하위에 있는 모든 Transform을 검색
            foreach (Transform transform in parent)
            {
                // Same walk as the Transform overload, collecting GameObjects in the same order.
                gameObjects.Add(transform.gameObject);

                GetAllChildren(transform, ref gameObjects);
            }
        }

        /// <summary>
        /// GetSceneByName finds only loaded scenes, so an unloaded or unknown name takes the
        /// warning path and returns null.
        /// </summary>
        public static T[] FindObjectsOfTypeInScene<T>(string sceneName) where T : Component
        {
            return FindObjectsOfTypeInScene<T>(SceneManager.GetSceneByName(sceneName));
        }

        public static T[] FindObjectsOfTypeInScene<T>(Scene scene) where T : Component
        {
            if (scene.IsValid() == false)
            {
                Debug.LogWarning($"[유틸리티_찾기_실패] {typeof(T)} 형태의 오브젝트를 찾으려 했지만, 씬이 무결하지 않아 실패했습니다.");
                // Failure returns null, not an empty array, so callers must tell the two apart.
                return null;
            }

            // The whole hierarchy is collected first, roots included, and then each transform is
            // asked for one T. A GameObject holding several T components adds only one of them.
            var transforms = new List<Transform>();
            foreach (var obj in scene.GetRootGameObjects())
                Utility.GetAllChildren(obj.transform, ref transforms, true);

            var output = new List<T>();
            foreach (var transform in transforms)
            {
                if (transform.TryGetComponent<T>(out var result))
                    output.Add(result);
            }

            return output.ToArray();
        }

        /// <summary>
        /// 매개변수로 받은 이름으로 지정한 씬 내에서 게임 오브젝트를 찾습니다
        /// </summary>
        /// <param name="gameObjectName">찾을 게임 오브젝트의 이름</param>
        /// <param name="sceneName">찾을 이름의 게임 오브젝트가 있는 씬 이름</param>
        /// <returns></returns>
        public static GameObject FindGameObjectInScene(string gameObjectName, string sceneName)
        {
            // An unloaded or unknown scene name gives an invalid Scene, which logs a warning and
            // returns null.
            var scene = SceneManager.GetSceneByName(sceneName);
            if (scene.IsValid())
            {
                return FindGameObjectInScene(gameObjectName, scene);
            }
            else
            {
                Debug.LogWarning($"[유틸리티_찾기_{sceneName}_실패] {gameObjectName}를 찾으려했지만, 씬이 무결하지 않아 실패했습니다.");
                return null;
            }
        }

        /// <summary>
        /// 매개변수로 받은 이름으로 지정한 씬 내에서 게임 오브젝트를 찾습니다
        /// </summary>
        /// <param name="gameObjectName">찾을 게임 오브젝트의 이름</param>
        /// <param name="scene">찾을 씬</param>
        /// <returns></returns>
        public static GameObject FindGameObjectInScene(string gameObjectName, Scene scene)
        {
            // Returns the first exact, case-sensitive name match in depth-first order over the
            // root objects. Success and failure both write a log line.
            var transforms = new List<Transform>();

            foreach (var obj in scene.GetRootGameObjects())
                GetAllChildren(obj.transform, ref transforms, true);

            foreach (var transform in transforms)
            {
                if (transform.name == gameObjectName)
                {
                    Debug.Log($"[유틸리티_찾기_{scene.name}_성공] <color=green><b>{transform.name}</b></color>을 찾아 반환합니다.");

                    return transform.gameObject;
                }
            }

            Debug.Log($"[유틸리티_찾기_{scene.name}_실패] <color=Green><b>{gameObjectName}</b></color>을 <color=blue><b>{scene.name}</b></color>에서 찾는데에 실패했습니다. 씬에 해당하는 게임 오브젝트가 없을 수 있습니다.");
            return null;
        }

        /// <summary>
        /// GetComponentInParent checks this transform and then its ancestors. If nothing is found,
        /// the search moves to the parent's subtree, which also covers siblings and their
        /// descendants. A root transform with no match returns null.
        /// </summary>
        public static T GetComponentThroughParentsAndChildren<T>(Transform transform)
        {
            var output = transform.GetComponentInParent<T>();
            if (output == null && transform.parent != null)
                output = transform.parent.GetComponentInChildren<T>();

            return output;
        }

        /// <summary>
        /// 매개변수로 전달된 이름을 가진 게임 오브젝트 찾아 반환합니다
        /// </summary>
        /// <param name="name">찾고자 하는 게임 오브젝트의 이름</param>
        /// <returns>찾은 게임 오브젝트</returns>
        public static GameObject FindFromAllGameObjects(string name)
        {
            // Loaded scenes are searched in SceneManager order and the first match wins, so
            // duplicate names resolve to whichever scene and hierarchy position comes first.
            for (int i = 0; i < SceneManager.sceneCount; ++i)
            {
                var scene = SceneManager.GetSceneAt(i);
                foreach (var obj in scene.GetRootGameObjects())
                {
                    if (obj.name.Equals(name))
                        return obj;

                    var result = FindChild(obj.transform, name);
                    if (result != null)
                        return result;
                }
            }

            return null;
        }

        /// <summary>
        /// Depth-first search that checks the node itself before its children and returns the first
        /// match, or null.
        /// </summary>
        private static GameObject FindChild(Transform parent, string name)
        {
            if (parent == null)
                return null;

            if (parent.name.Equals(name))
                return parent.gameObject;

            foreach (var obj in parent)
            {
                // A Transform enumerates its children as object, so each one is cast back to
                // Transform.
                var result = FindChild(((Transform)obj).transform, name);
                if (result != null)
                    return result;
            }

            return null;
        }

        /// <summary>
        /// Rect와 원형의 충돌 체크
        /// </summary>
        /// <param name="rect">체크할 Rect</param>
        /// <param name="circle">체크할 원형</param>
        /// <returns>충돌 여부</returns>
        public static bool IntersectsRectAndCircle(Rect rect, (Vector2 position, float radius) circle)
        {
            // Taking absolute offsets from the rect's center folds the circle into one quadrant,
            // so only one edge pair and one corner need testing.
            var distance = new Vector2
            (
                Mathf.Abs(circle.position.x - rect.center.x),
                Mathf.Abs(circle.position.y - rect.center.y)
            );

            // The circle lies beyond the rect grown by its radius on either axis, so no overlap is
            // possible.
            if (distance.x > (rect.width / 2 + circle.radius)) { return false; }
            if (distance.y > (rect.height / 2 + circle.radius)) { return false; }

            // The center lies within the rect's span on one axis, and the earlier test bounds the
            // other axis, so the circle touches an edge.
            if (distance.x <= (rect.width / 2)) { return true; }
            if (distance.y <= (rect.height / 2)) { return true; }

            // Only the corner case remains: compare the squared distance to the nearest corner
            // with the squared radius. Example: a 2×2 rect at the origin and a circle at (2,2)
            // give a corner offset of (1,1), so 2 ≤ 2.25 holds for r = 1.5 and fails for r = 1.4.
            return (distance.x - rect.width / 2) * (distance.x - rect.width / 2) + (distance.y - rect.height / 2) * (distance.y - rect.height / 2) <= circle.radius * circle.radius;
        }

        /// <summary>
        /// Snaps a direction to the nearest of way evenly spaced angles. Example with way 8:
        /// (1,0.5) is about 26.6°, 26.6/45 + 0.5 floors to 1, so it returns 45 and (0.707,0.707). A
        /// zero vector gives angle 0 and (1,0).
        /// </summary>
        public static Vector2 DirectionNormalize(Vector2 direction, out int angleDegree, int way = 8)
        {
            var checkAngle = 2 * Mathf.PI / way;
            var angle = Mathf.Atan2(direction.y, direction.x);

            // Floor(x + 0.5) rounds halves upward. Atan2 lies in −π..π, so angleDegree runs from
            // −180 to 180; for example −170° snaps to −180.
            angle = Mathf.Floor((angle * (1f / checkAngle)) + .5f) * checkAngle;

            angleDegree = Mathf.RoundToInt(angle * Mathf.Rad2Deg);
            return new Vector2(Mathf.Cos(angle), Mathf.Sin(angle));
        }

        public static void SetObjectActivation(UnityEngine.Object obj, bool active)
        {
            // Behaviour is tested first, so a component is enabled or disabled rather than its
            // GameObject. Components that are not Behaviours, and every other object type, are
            // left untouched.
            if (obj is Behaviour component)
                component.enabled = active;
            else if (obj is GameObject go)
                go.SetActive(active);
        }

        /// <summary>
        /// Sizes the image so the sprite appears as if authored at absolutePPU. Example: a 32×32 px
        /// sprite at 32 PPU gives ppuScale 2, so the size is 16×16. A missing sprite leaves the
        /// image as it is.
        /// </summary>
        public static void SetNativeSizeWithFixedReferencePixelPerUnits(this Image image, float absolutePPU = ABSOLUTE_PPU)
        {
            var sprite = image.sprite;
            var rectTransform = image.rectTransform;

            if (!sprite)
                return;

            var rect = sprite.rect;
            var ppuScale = sprite.pixelsPerUnit / absolutePPU;
            // Collapsing the anchors to a point makes sizeDelta equal the rect's actual size
            // instead of an offset from stretched anchors.
            rectTransform.anchorMax = rectTransform.anchorMin;
            rectTransform.sizeDelta = rect.size / ppuScale;

            // The image is marked dirty so its layout, vertices and material are rebuilt with the
            // new size.
            image.SetAllDirty();
        }

        /// <summary>
        /// Returns the element whose selected point is nearest to origin, or null when the list is
        /// empty or every candidate is skipped. Squared distances avoid square roots. On ties the
        /// earlier element is kept because the test is strictly less-than.
        /// </summary>
        public static T GetNearestElement<T>(
            IList<T> list, Vector2 origin, Func<T, Vector2> pointSelector, Func<T, bool> skipCondition = null) where T : class
        {
            var nearestValue = default(T);
            var nearestSquaredMagnitude = float.MaxValue;

            foreach (var value in list)
            {
                var squaredMagnitude = (pointSelector(value) - origin).sqrMagnitude;

                // 아직 계산한 값보다 가까운 적이 없으면 계산합니다.
                if (squaredMagnitude < nearestSquaredMagnitude)
                {
                    // 예외 조건에 걸리는지 체크합니다.
                    if (skipCondition != null && skipCondition(value))
                        continue;

                    // skipCondition is called only for elements closer than the best so far, not
                    // for every element.
                    nearestSquaredMagnitude = squaredMagnitude;
                    nearestValue = value;
                }
            }

            return nearestValue;
        }

        /// <summary>
        /// Unlike FindGameObjectInScene, this gathers every object with the exact name across all
        /// loaded scenes of the group, in scene and depth-first order. Unloaded members are
        /// skipped.
        /// </summary>
        public static List<GameObject> FindGameObjectsWithNameInRelatedScenes(string gameLevelName, string gameObjectName)
        {
            var scenes = FindRelatedScenes(gameLevelName);
            var rootObjectsBuffer = new List<GameObject>();
            var result = new List<GameObject>();

            // The local function captures gameObjectName and result, so every scene appends to the
            // same list.
            void RecursivelyFindGameObjectWithName(GameObject target)
            {
                if (target.name.Equals(gameObjectName))
                    result.Add(target);

                foreach (var transform in target.transform)
                    RecursivelyFindGameObjectWithName(((Transform)transform).gameObject);
            }

            foreach (var scene in scenes)
            {
                var loadedScene = SceneManager.GetSceneByName(scene);
                if (loadedScene.isLoaded == false)
                    continue;

                // One buffer is reused for the root objects of each scene.
                loadedScene.GetRootGameObjects(rootObjectsBuffer);
                foreach (var rootObject in rootObjectsBuffer)
                    RecursivelyFindGameObjectWithName(rootObject);
            }

            return result;
        }

        /// <summary>
        /// 지정한 Transform의 방향을 rotationZ로 바라보게 하는 코루틴을 반환합니다
        /// </summary>
        /// <param name="transform">방향을 바르는 Transform</param>
        /// <param name="rotationZ">바라볼 방향</param>
        /// <param name="speed">회전하는 속도</param>
        /// <param name="callback">회전이 끝나면 호출할 메서드</param>
        /// <returns>회전을 하는 코루틴</returns>
        public static IEnumerator LookAtTarget(Transform transform, float rotationZ, float speed, UnityEngine.Events.UnityAction callback = null)
        {
            // checkTime grows by deltaTime × speed each frame, and a speed of zero or less counts
            // as 1. Example: speed 2 finishes after about 0.5 s.
            var checkTime = 0f;
            while (true)
            {
                checkTime += speed > 0 ? UnityEngine.Time.deltaTime * speed : UnityEngine.Time.deltaTime;

                // Each frame lerps from the current rotation rather than the starting one, so the
                // turn eases out. It is exact at the end because Lerp clamps t to 1.
                transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.Euler(0f, 0f, rotationZ), checkTime);
                if (checkTime >= 1f)
                {
                    // The callback runs on the frame the target rotation is reached, and the
                    // coroutine then stops.
                    callback?.Invoke();
                    yield break;
                }

                yield return null;
            }
        }

        public static Vector2 GetDirectionVector(LookDirection direction)
        {
            // The diagonals are normalized to about (±0.707, ±0.707). Any value outside the enum
            // gives Vector2.zero.
            return direction switch
            {
                LookDirection.Left => Vector2.left,
                LookDirection.Right => Vector2.right,
                LookDirection.Up => Vector2.up,
                LookDirection.Down => Vector2.down,

                LookDirection.LeftUp => (Vector2.left + Vector2.up).normalized,
                LookDirection.RightUp => (Vector2.right + Vector2.up).normalized,
                LookDirection.LeftDown => (Vector2.left + Vector2.down).normalized,
                LookDirection.RightDown => (Vector2.right + Vector2.down).normalized,

                _ => Vector2.zero,
            };
        }

        public static LookDirection GetVectorDirection(Vector2 vector)
        {
            // Vector2 == allows a tiny tolerance, so values from GetDirectionVector map back to
            // their direction. Any other vector, such as (2,0) or a zero vector, falls through to
            // Left.
            if (vector == Vector2.left)
                return LookDirection.Left;
            else if (vector == Vector2.right)
                return LookDirection.Right;
            else if (vector == Vector2.up)
                return LookDirection.Up;
            else if (vector == Vector2.down)
                return LookDirection.Down;
            else if (vector == (Vector2.left + Vector2.up).normalized)
                return LookDirection.LeftUp;
            else if (vector == (Vector2.right + Vector2.up).normalized)
                return LookDirection.RightUp;
            else if (vector == (Vector2.left + Vector2.down).normalized)
                return LookDirection.LeftDown;
            else if (vector == (Vector2.right + Vector2.down).normalized)
                return LookDirection.RightDown;

            return LookDirection.Left;
        }
    }
}

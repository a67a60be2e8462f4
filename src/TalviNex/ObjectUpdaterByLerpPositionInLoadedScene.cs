using Pathfinding;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace TalviNex
{
    /// <summary>
    /// 씬이 로딩된 상태에 NPC의 위치 보간을 통해 목표 위치로 이동시킴.
    /// </summary>
    public class ObjectUpdaterByLerpPositionInLoadedScene
    {
        private DataForLerpPosition _dataForLerpPosition;
        private string _sceneName;
        private Path _path;

        private GameObject _gameObject;

        /// <summary>
        /// NPC의 위치 보간을 통해 목표 위치로 이동.
        /// </summary>
        public void UpdateObjectByLerpPositionInLoadedScene(DataForLerpPosition dataForLerpPosition, GameObject gameObject)
        {
            _gameObject = gameObject;
            _dataForLerpPosition = dataForLerpPosition;
            // The scene name is stored here because the path callback runs later and spawns into
            // this scene, not the scene passed through the arguments.
            _sceneName = _dataForLerpPosition.LastPositionData.SceneName;

            Vector3 position = dataForLerpPosition.LastPositionData.Position;

            //문에서 문으로 이동하거나 장소에서 장소로 이동할 때는 위치 보간을 하지 않음.
            if (position == _dataForLerpPosition.GoalPositionData.Position || position == _dataForLerpPosition.LastGatePosition)
            {
                // The NPC already stands on its goal or on a gate it just came through, so it is
                // spawned where it is without pathfinding.
                CreateGameObject(position, _sceneName);
                return;
            }

            var seeker = gameObject.GetComponent<Seeker>();
            // StartPath completes asynchronously, so the fields set above must already hold this
            // call's data when OnPathComplete reads them.
            seeker.StartPath(position, dataForLerpPosition.GoalGatePosition, OnPathComplete);
        }

        private void CreateGameObject(Vector3 position, string sceneName)
        {
            var scene = SceneManager.GetSceneByName(sceneName);

            // If the scene is not loaded, nothing is spawned and the stored position is left as it
            // was.
            if (scene.IsLoaded() == false)
            {
                Debug.LogWarning("[위치 보간] 생성될 씬(=" + sceneName + ")이 Load 되지 않아 " + _gameObject.name + " 생성을 중단합니다.");
                return;
            }

            var root = scene.GetRoot();

            var gameObj = Object.Instantiate(_gameObject, position, Quaternion.identity);
            // The name is copied so the clone keeps the prefab's name instead of Unity's "(Clone)"
            // suffix.
            gameObj.name = _gameObject.name;

            // The object is moved into the target scene before it is parented under that scene's
            // root.
            SceneManager.MoveGameObjectToScene(gameObj, scene);
            gameObj.transform.parent = root.transform;
        }

        /// <summary>
        /// 길찾기가 완료되었을 때 실행시킬 메서드.
        /// </summary>
        /// <param name="p">길찾기 경로</param>
        private void OnPathComplete(Path p)
        {
            //목표 위치까지 길찾기에 실패하면 목표 위치에 NPC를 생성함.
            if (p.error)
            {
                Debug.Log("[위치 보간] 길찾기에 실패하여 목표 위치에 오브젝트를 생성합니다.");
                CreateGameObject(_dataForLerpPosition.GoalPositionData.Position, _dataForLerpPosition.GoalPositionData.SceneName);
                return;
            }

            _path = p;
            CalculatePosition();
        }

        private void CalculatePosition()
        {
            // With an empty path, no object is spawned.
            if (_path.path.Count <= 0)
            {
                return;
            }

            //마지막 문 위치와 목표 문 위치 사이의 거리
            var gateToGateDistance = Vector3.Distance(_dataForLerpPosition.LastGatePosition, _dataForLerpPosition.GoalGatePosition);
            
            //목표 문 위치와 NPC의 거리
            var distanceMovedByNpc = Vector3.Distance(_dataForLerpPosition.LastPositionData.Position, _dataForLerpPosition.GoalGatePosition);
            
            //얼만큼 경로의 이동했는지 계산
            var stepCount = _path.path.Count * (distanceMovedByNpc / gateToGateDistance);
            
            //이동한 위치로 오브젝트를 계산하기 위해 실제 가리키는 경로의 배열 Index를 반대로 구함.
            var pathArrayIndex = _path.path.Count - (int)stepCount - 1;

            // A negative index appears when the NPC is farther from the goal gate than the two
            // gates are from each other, and it is mirrored to a positive one.
            if (pathArrayIndex < 0)
            {
                pathArrayIndex = -pathArrayIndex;
            }

            // An index past the end falls back to the first path node.
            if (pathArrayIndex >= _path.path.Count)
            {
                pathArrayIndex = 0;
            }

            var surfacePosition = (Vector3)_path.path[pathArrayIndex].position;
            // The snapped position is written back so the next estimate starts from the node the
            // NPC was placed on.
            _dataForLerpPosition.LastPositionData.Position = surfacePosition;
            
            //오브젝트 생성.
            CreateGameObject(surfacePosition, _sceneName);
        }
    }
}

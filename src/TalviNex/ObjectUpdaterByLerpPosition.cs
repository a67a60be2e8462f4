/*
 * Hands placement to ObjectUpdaterByLerpPositionInLoadedScene only when the scene named in
 * LastPositionData is loaded and no active object with the character's name is found.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using TalviNex;

namespace TalviNex
{
    public class ObjectUpdaterByLerpPosition
    {
        //------------------ 객체를 LastPosition LastScene 으로 옮겼을 때의 코드
        public void CheckObjectIsInLoadedScene(DataForLerpPosition dataForLerpPosition, GameObject gameObject)
        {
            // GetSceneByName returns an invalid scene with an empty name when that scene isn't
            // loaded, which the check below relies on.
            var scene = SceneManager.GetSceneByName(dataForLerpPosition.LastPositionData.SceneName);

            if (!string.IsNullOrEmpty(scene.name) && GameObject.Find(gameObject.name) == null) // gameObject가 오브젝트 풀에서 관리하는 gameObject인지 확인
            {
                var objectUpdaterByLerpPositionInLoadedScene = new ObjectUpdaterByLerpPositionInLoadedScene();
                objectUpdaterByLerpPositionInLoadedScene.UpdateObjectByLerpPositionInLoadedScene(dataForLerpPosition, gameObject);
            }
        }
    }
}

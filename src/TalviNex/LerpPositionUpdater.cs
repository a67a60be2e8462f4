/*
 * Updates a character along its schedule in two steps. First a PositionLerp computes the
 * interpolated position and scene from the lerp data and overwrites LastPositionData with them.
 * Then ObjectUpdaterByLerpPosition places the game object using that updated data.
 */
using NodeCanvas.BehaviourTrees;
using NodeCanvas.Framework;
using UnityEngine;
using UnityEngine.SceneManagement;
using TalviNex;

namespace TalviNex
{
    public class LerpPositionUpdater
    {
        //LastPosition 과 GoalPosition 을 이용해서 보간된 좌표를 구하는 코드
        public void UpdateByLerpPosition(GameObject gameObject, DataForLerpPosition dataForLerpPosition)
        {
            // Order matters: the placement step reads LastPositionData, so it must run after this
            // step has replaced it.
            GetLerpPosition(dataForLerpPosition);
            UpdateGameObjectByLerpPosition(dataForLerpPosition, gameObject);
        }

        private void GetLerpPosition(DataForLerpPosition dataForLerpPosition)
        {
            var positionLerp = new PositionLerp();
            dataForLerpPosition.LastPositionData = positionLerp.GetInterpolatedPositionInScene(dataForLerpPosition);
        }

        //구한 좌표와 객체가 들어갈 scene을 로드해서 넣어주는 코드
        private void UpdateGameObjectByLerpPosition(DataForLerpPosition dataForLerpPosition, GameObject gameObject)
        {
            var objectUpdaterByLerpPosition = new ObjectUpdaterByLerpPosition();
            objectUpdaterByLerpPosition.CheckObjectIsInLoadedScene(dataForLerpPosition, gameObject);
        }
    }
}

/*
 * Destroys the NPC object when it is disabled. On destruction it passes its scene name and final
 * position to the PositionLerpExecuter on the matching "_ScheduleSelector" object in the
 * "Gameplay" scene.
 */
using TalviNex;

using UnityEngine;

public class DestroyedPositionApplier : MonoBehaviour
{
    [SerializeField] private PositionLerpExecuter _positionLerpExecuter;

    private void OnDisable()
    {
        Destroy(gameObject);
    }

    private void OnDestroy()
    {
        // Maps a name like "NPC_Name" to "Name_ScheduleSelector"; if no such object is found,
        // nothing is reported.
        var gameObj = TalviNex.Utility.Utility.FindGameObjectInScene(gameObject.name.Replace("NPC_", "") + "_ScheduleSelector", "Gameplay");
        if (gameObj != null)
        {
            _positionLerpExecuter = gameObj.GetComponent<PositionLerpExecuter>();
            _positionLerpExecuter.ApplyDestroyedPosition(gameObject.scene.name, transform.position);
        }
    }
}

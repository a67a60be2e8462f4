/*
 * Node action that builds a new MakeOrFindGameObjectTeleporter each time it runs, fills its
 * settings from the current blackboard values, runs its Execute and then ends successfully. No
 * teleporter is kept between runs, so changes to the blackboard take effect on the next execution.
 */
using NodeCanvas.Framework;
using UnityEngine;

namespace TalviNex.NodeCanvas
{
    public class MakeOrFindGameObjectToTeleport : ActionTask<Transform>
    {
        public BBParameter<MakeOrFindGameObjectTeleporter.CinematicSignalType> SignalType;
        public BBParameter<MakeOrFindGameObjectTeleporter.PositionModeType> PositionMode;
        public BBParameter<string> PositionName;
        public BBParameter<Vector3> PositionVector;
        public BBParameter<string> SceneToTeleport;
        public BBParameter<GameObject> PrefabToFindOrSpawn;

        protected override void OnExecute()
        {
            var teleporter = new MakeOrFindGameObjectTeleporter()
            {
                CinematicSignal = SignalType.value,
                PositionMode = PositionMode.value,
                PositionName = PositionName.value,
                PositionVector = PositionVector.value,
                SceneToTeleport = SceneToTeleport.value,
                PrefabToFindOrSpawn = PrefabToFindOrSpawn.value
            };
            
            teleporter.Execute();
            
            EndAction(true);
        }
    }
}

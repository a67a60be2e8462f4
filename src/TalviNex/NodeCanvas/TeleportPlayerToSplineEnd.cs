/*
 * Moves the player character, found through PlayerCharacterFinder, to the end of a spline by
 * setting its transform position directly.
 */
using JetBrains.Annotations;
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using UnityEngine.Splines;

namespace TalviNex.NodeCanvas
{
    [UsedImplicitly, Category("✫ TalviNex/Puzzle/StarSeaCave")]
    [Description("Spline에 마지막 좌표로 텔레포트합니다.")]
    public class TeleportPlayerToSplineEnd : ActionTask
    {
        [RequiredField]
        public BBParameter<SplineContainer> SplineContainer;
        protected override void OnExecute()
        {
            var container = SplineContainer.value;
            var transform = PlayerCharacterFinder.GameObject.transform;
            // EvaluatePosition on the container at t = 1 gives the spline's end in world space,
            // which is the space transform.position uses.
            var position = container.EvaluatePosition(1f);
            transform.position = position;
            EndAction();
        }
    }
}

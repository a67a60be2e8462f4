/*
 * Action that collects every PositionLerpExecuter found by the utility search in the scene named
 * Gameplay into a blackboard array, then ends at once.
 */
using DG.Tweening;
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using TalviNex;
using TalviNex.Utility;
using UnityEngine;

namespace TalviNex
{
    [Category("✫ TalviNex")]
    [Description("Gameplay 씬에 존재하는 모든 ScheduleSelector를 불러와 반환합니다.")]
    public class GetAllScheduleSelector : ActionTask
    {
        [BlackboardOnly]
        public BBParameter<PositionLerpExecuter[]> SaveAs;

        protected override void OnExecute()
        {
            SaveAs.SetValue(TalviNex.Utility.Utility.FindObjectsOfTypeInScene<PositionLerpExecuter>("Gameplay"));
            EndAction();
        }
    }
}

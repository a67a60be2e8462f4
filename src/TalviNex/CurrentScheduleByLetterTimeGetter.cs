/*
 * Action that asks the blackboard's ScheduleContainer for the schedule matching a letter-time
 * string and a list of selected indices, and stores the result in CurrentSchedule as a
 * BehaviourTree.
 */
using NodeCanvas.BehaviourTrees;
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using TalviNex;
using System.Collections.Generic;
using UnityEngine;

namespace TalviNex
{
    [Description("입력한 글자시간에 맞는 현재 NPC의 스케줄을 불러옵니다.")]
    [Category("✫ TalviNex")]
    public class CurrentScheduleByLetterTimeGetter : ActionTask
    {
        public BBParameter<ScheduleContainer> ScheduleContainer;
        public BBParameter<List<int>> SelectedIndex;
        public BBParameter<string> LetterTime;

        public BBParameter<BehaviourTree> CurrentSchedule;

        protected override void OnExecute()
        {
            var current = ScheduleContainer.value.GetSelectedScheduleByTime(LetterTime.value, SelectedIndex.value);

            // The as cast yields null when the returned schedule is not a BehaviourTree, so
            // CurrentSchedule is cleared instead of an exception being thrown.
            CurrentSchedule.SetValue(current as BehaviourTree);

            EndAction();
        }
    }
}

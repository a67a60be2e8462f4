/*
 * Condition that walks every schedule selector and checks whether its schedule for the current
 * time of day is the given behaviour tree. The time of day is mapped to an Id through
 * LetterTimeSet.
 */
using System.Collections.Generic;
using NodeCanvas.BehaviourTrees;
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using TalviNex.NodeCanvas;
using TalviNex.Time;
using UnityEngine;

namespace TalviNex
{
	[Category("✫ TalviNex")]
	[Description("모든 ScheduleSelector 내부의 NPC의 현재 시간 Schedule이 입력된 Schedule과 일치하는지 체크합니다. 하나라도 일치할 경우 True를 반환합니다.")]
	public class CheckScheduleNameFromScheduleSelectors : ConditionTask
	{
		[RequiredField]
		public BBParameter<LetterTimeSet> LetterTimeSet;
		
		[RequiredField]
		public BBParameter<BehaviourTree> Schedule;
		
		[RequiredField]
		public BBParameter<PositionLerpExecuter[]> ScheduleSelectors;

		public BBParameter<List<string>> ResultNPC;

		protected override bool OnCheck()
		{
			List<string> resultNPC = new List<string>();
			// The time of day is read once, so every selector is judged against the same moment.
			GameTime time = TimeManager.CurrentTime.TimeOfDay;
			foreach (PositionLerpExecuter scheduleSelector in ScheduleSelectors.value)
			{
				// Each selector's container resolves a schedule from the time-set Id and the
				// selector's own index. The match compares asset names as strings, not references.
				if (scheduleSelector.ScheduleContainer.GetSelectedScheduleByTime(
					    LetterTimeSet.value[time].Id,
					    scheduleSelector.SelectedScheduleIndex).name.Equals(Schedule.value.name))
				{
					// The search stops at the first match, so the list written out holds exactly
					// that one NPC name. With no match, ResultNPC is left unchanged and the result
					// is false.
					resultNPC.Add(scheduleSelector.name.Replace("_ScheduleSelector", ""));
					ResultNPC.SetValue(resultNPC);
					return true;
				}
			}

			return false;
		}
	}
}

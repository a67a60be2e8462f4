/*
 * Adds one point to the assigned task's score and ends at once; with no task set it only ends, and
 * its summary is empty.
 */
using NodeCanvas.Framework;
using ParadoxNotion.Design;

namespace TalviNex
{
    [Category("✫ TalviNex/Utility")]
    public class TaskScoreUp : ActionTask
    {
        public BBParameter<Task> Task;
        protected override string info => Task.isNoneOrNull ? string.Empty : $"'{Task.value.name} 과제 점수를 {1} 증가시킵니다.";

        protected override void OnExecute()
        {
            if (!Task.isNoneOrNull)
            {
                Task.value.AddScore(1);
            }
            EndAction();
        }
    }
}

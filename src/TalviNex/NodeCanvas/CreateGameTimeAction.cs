/*
 * Builds a GameTime from hour, minute and second blackboard ints and stores it in SaveAs, ending
 * on the same execution.
 */
using NodeCanvas.Framework;
using TalviNex.Time;

namespace TalviNex.NodeCanvas
{
    public class CreateGameTimeAction : ActionTask
    {
        public BBParameter<int> Hour;
        public BBParameter<int> Minute;
        public BBParameter<int> Second;
        public BBParameter<GameTime> SaveAs;
        
        protected override void OnExecute()
        {
            SaveAs.value = new GameTime(Hour.value, Minute.value, Second.value);
            EndAction();
        }
    }
}

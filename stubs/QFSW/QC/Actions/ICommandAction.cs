// Stand-in for QFSW.QC.Actions.ICommandAction (Quantum Console): a step of a command that runs over several frames.
namespace QFSW.QC.Actions
{
    public interface ICommandAction
    {
        bool IsFinished { get; }
        void Start();
    }
}

/*
 * Wraps an interactor as a command whose Execute interacts with whatever the interactor targets
 * when Execute runs, not when the command is built.
 */
using TalviNex.Interaction;

namespace TalviNex
{
    public class InteractCommand : ICommand
    {
        private Interactor _interactor;

        public InteractCommand(Interactor interactor)
        {
            _interactor = interactor;
        }

        public void Execute()
        {
            _interactor.Interact(_interactor.TargetInteractable);
        }
    }
}

/*
 * Forwards Execute to the wrapped tooltip command, and does nothing when that command is null.
 */
namespace TalviNex
{
    public class ReplaceableTooltipCommand : ITooltipCommand
    {
        public ReplaceableTooltipCommand(ITooltipCommand command)
        {
            _command = command;
        }

        public void Execute()
        {
            _command?.Execute();
        }
        private ITooltipCommand _command;
    }
}

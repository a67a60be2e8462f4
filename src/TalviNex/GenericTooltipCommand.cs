/*
 * Runs a stored Action on Execute, and Reset clears or replaces it; while it is null, Execute does
 * nothing.
 */
using System;

namespace TalviNex
{
    public class GenericTooltipCommand : ITooltipCommand
    {
        public GenericTooltipCommand(Action command)
        {
            _command = command;
        }

        public void Execute()
        {
            _command?.Invoke();
        }

        public void Reset() => _command = null;
        public void Reset(Action command) => _command = command;

        private Action _command;
    }
}

/*
 * Minimal command abstraction with one parameterless Execute operation.
 */
using UnityEngine;

namespace TalviNex
{
    public interface ITooltipCommand
    {
        void Execute();
    }
}

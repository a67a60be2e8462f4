/*
 * Switches a GameObject on or off according to a two-value State enum; any value other than
 * Activate or Deactivate throws ArgumentOutOfRangeException.
 */
using System;
using UnityEngine;

namespace TalviNex
{
    public class ActivationSetter
    {
        public enum State { Activate, Deactivate };

        public void SetStatus(GameObject target, State state)
        {
            switch (state)
            {
                case State.Activate:
                target.SetActive(true);
                break;
                case State.Deactivate:
                target.SetActive(false);
                break;
                default:
                throw new ArgumentOutOfRangeException();
            }
        }
    }
}

/*
 * Target of a jump pad's ExecuteEvents message: the jumper receives jump data and reports
 * readiness and completion through the two callbacks.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

namespace TalviNex.Core.Action.Jump
{
    public interface IJumpMessageHandler : IEventSystemHandler
    {
        void Jump(JumpData data, System.Action readyCallback, System.Action finishCallback);

        public GameObject gameObject { get; }
    }
}

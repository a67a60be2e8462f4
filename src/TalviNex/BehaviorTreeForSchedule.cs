/*
 * Pairs a time identifier with the schedule graphs a character may choose from at that time.
 */
using NodeCanvas.BehaviourTrees;

using UnityEngine;

using NodeCanvas.Framework;

namespace TalviNex
{
    [System.Serializable]
    public class BehaviorTreeForSchedule
    {
        public string TimeID;
        public Graph[] SelectableSchedule;
    }
}

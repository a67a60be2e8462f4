using NodeCanvas.Framework;
using UnityEngine;

namespace TalviNex
{
    /// <summary>
    /// Sits on an actor's story object ("StoryData_[actor]") and hands Lua the graph (FSM) that keeps the
    /// actor's story state.
    /// </summary>
    public class DialogueActorGraphOwnerBridge : MonoBehaviour
    {
        [SerializeField] private GraphOwner _graphOwner;

        public GraphOwner GraphOwner
        {
            get
            {
                if (_graphOwner == null)
                    _graphOwner = GetComponentInChildren<GraphOwner>(true);
                return _graphOwner;
            }
        }
    }
}

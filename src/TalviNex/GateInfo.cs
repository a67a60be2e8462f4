/*
 * Holds one gate that leads to another scene: the scene name, the gate's position, an exit
 * position and a name, with private fields serialized by Unity but readable only through
 * properties.
 */
using UnityEngine;

namespace TalviNex
{
    [System.Serializable]
    public class GateInfo
    {
        [SerializeField] private string _connectedSceneName;
        public string ConnectedSceneName => _connectedSceneName;
        
        public string Name;
        
        [SerializeField] private Vector3 _position;
        /// <summary>
        /// Virtual, so a subclass can report a position other than the stored one.
        /// </summary>
        public virtual Vector3 Position => _position;
        
        [SerializeField] private Vector3 _exitPosition;
        public virtual Vector3 ExitPosition => _exitPosition;
        
        /// <summary>
        /// Leaves the exit position at its default, Vector3.zero.
        /// </summary>
        public GateInfo(string connectedSceneName, Vector3 position, string name)
        {
            _connectedSceneName = connectedSceneName;
            _position = position;
            Name = name;
        }

        public GateInfo(string connectedSceneName, Vector3 position, Vector3 exitPosition, string name)
        {
            _connectedSceneName = connectedSceneName;
            _position = position;
            _exitPosition = exitPosition;
            Name = name;
        }
    }
}

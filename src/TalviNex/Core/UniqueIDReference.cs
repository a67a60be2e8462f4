using UnityEngine;

namespace TalviNex.Core
{
    /// <summary>
    /// Gives its object the id its state is saved under. An id left empty is the object's place
    /// in its scene, which stays the same from one session to the next.
    /// </summary>
    [DisallowMultipleComponent]
    public class UniqueIDReference : MonoBehaviour
    {
        [SerializeField] private string _id = string.Empty;

        public string ID => string.IsNullOrEmpty(_id) ? UniqueIDManager.GetPathID(gameObject) : _id;
    }
}

using UnityEngine;

namespace TalviNex
{
    /// <summary>
    /// One request to the Teleporter: a point, or a marker found by name (and tag).
    /// </summary>
    public class TeleportData
    {
        public TeleportMetaData Data { get; }

        public TeleportData(GameObject targetObject, Vector3 destinationPosition, string sceneName = null, bool useRigidbody = false)
        {
            Data = new TeleportMetaDataWithVector(targetObject, destinationPosition, sceneName, useRigidbody);
        }

        public TeleportData(GameObject targetObject, string positionName, string positionTag = null, string sceneName = null, bool useRigidbody = false)
        {
            Data = new TeleportMetaDataWithObject(targetObject, positionName, positionTag, sceneName, useRigidbody);
        }
    }
}

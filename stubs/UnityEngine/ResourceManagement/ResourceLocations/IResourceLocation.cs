// Stand-in for UnityEngine.ResourceManagement.ResourceLocations.IResourceLocation (Unity Addressables): where an asset of the registry lives.
using System;

namespace UnityEngine.ResourceManagement.ResourceLocations
{
    public interface IResourceLocation
    {
        string InternalId { get; }
        string PrimaryKey { get; }
        Type ResourceType { get; }
    }
}

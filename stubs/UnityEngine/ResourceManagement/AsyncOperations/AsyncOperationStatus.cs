// Stand-in for UnityEngine.ResourceManagement.AsyncOperations.AsyncOperationStatus (Unity Addressables): status enum.
namespace UnityEngine.ResourceManagement.AsyncOperations
{
    public enum AsyncOperationStatus { None, Succeeded, Failed }
}

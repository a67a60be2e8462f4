// Stand-in for UnityEngine.ISerializationCallbackReceiver (Unity engine): called around JsonUtility (de)serialization.
namespace UnityEngine
{
    public interface ISerializationCallbackReceiver
    {
        void OnBeforeSerialize();
        void OnAfterDeserialize();
    }
}

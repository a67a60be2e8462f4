// Stand-in for Opsive.UltimateInventorySystem.SaveSystem.SaverBase (Opsive UIS): a component that writes and reads its data under a key.
using Opsive.Shared.Utility;
using UnityEngine;

namespace Opsive.UltimateInventorySystem.SaveSystem
{
    public abstract class SaverBase : MonoBehaviour
    {
        [SerializeField] protected string m_Key;
        [SerializeField] protected int m_Priority;

        public virtual string FullKey => string.IsNullOrEmpty(m_Key) ? name + "_" + GetType().Name : m_Key;
        public int Priority => m_Priority;

        protected virtual void Awake() => SaveSystemManager.RegisterSaver(this);
        protected virtual void OnDestroy() => SaveSystemManager.UnregisterSaver(this);

        public virtual void Save() => SaveSystemManager.AddToSaveData(FullKey, SerializeSaveData());

        public virtual void Load()
        {
            if (SaveSystemManager.GetCurrentSaveDataInfo().Data.TryGetValue(FullKey, out var data)) DeserializeAndLoadSaveData(data);
        }

        public abstract Serialization SerializeSaveData();
        public abstract void DeserializeAndLoadSaveData(Serialization serializedSaveData);
    }
}

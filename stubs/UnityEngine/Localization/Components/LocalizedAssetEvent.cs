// Stand-in for UnityEngine.Localization.Components.LocalizedAssetEvent<TObject, TReference, TEvent> (Localization): while enabled, sends the asset picked for the current locale to OnUpdateAsset.
using UnityEngine.Events;

namespace UnityEngine.Localization.Components
{
    public class LocalizedAssetEvent<TObject, TReference, TEvent> : LocalizedMonoBehaviour
        where TObject : Object
        where TReference : LocalizedAsset<TObject>, new()
        where TEvent : UnityEvent<TObject>, new()
    {
        [SerializeField] private TReference m_LocalizedAssetReference = new TReference();
        [SerializeField] private TEvent m_UpdateAsset = new TEvent();
        [System.NonSerialized] private bool m_Subscribed;

        public TReference AssetReference
        {
            get => m_LocalizedAssetReference;
            set
            {
                Unsubscribe();
                m_LocalizedAssetReference = value;
                if (isActiveAndEnabled) Subscribe();
            }
        }

        public TEvent OnUpdateAsset { get => m_UpdateAsset; set => m_UpdateAsset = value; }

        protected virtual void UpdateAsset(TObject localizedAsset) => m_UpdateAsset.Invoke(localizedAsset);

        private void Subscribe()
        {
            if (m_Subscribed || m_LocalizedAssetReference == null) return;
            m_Subscribed = true;
            m_LocalizedAssetReference.AssetChanged += UpdateAsset;
        }

        private void Unsubscribe()
        {
            if (!m_Subscribed) return;
            m_LocalizedAssetReference.AssetChanged -= UpdateAsset;
            m_Subscribed = false;
        }

        protected virtual void OnEnable() => Subscribe();
        protected virtual void OnDisable() => Unsubscribe();
    }
}

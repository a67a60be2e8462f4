using System.Collections.Generic;
using UnityEngine;

namespace TalviNex.UI.Core.UVMP.Shared
{
    /// <summary>
    /// Holds the bridges of a page (on its object and children) by the data type each one handles, and connects
    /// the one matching the data the page is opened with (its type or a base type, by name). One bridge is
    /// connected at a time; the last one connected stays current after disconnecting (a closing page hides its key
    /// guide through it).
    /// </summary>
    public class UISystemBridgeManager<TBridge, TPresenter> : MonoBehaviour
        where TBridge : UISystemBridge<TPresenter>
        where TPresenter : class, IBridgePresenter
    {
        protected readonly Dictionary<string, TBridge> _registeredBridges = new Dictionary<string, TBridge>();
        private bool _isRegistered;

        public TBridge CurrentConnectedBridge { get; private set; }

        protected virtual void Awake() => RegisterBridges();

        private void RegisterBridges()
        {
            if (_isRegistered)
                return;

            _isRegistered = true;
            foreach (var bridge in GetComponentsInChildren<TBridge>(true))
            {
                if (_registeredBridges.ContainsKey(bridge.RequiredDataTypeName))
                    Debug.LogWarning($"[{GetType().Name}] '{bridge.RequiredDataTypeName}' 데이터를 처리하는 브릿지가 둘 이상입니다. ({bridge.name})", bridge);
                else
                    _registeredBridges.Add(bridge.RequiredDataTypeName, bridge);
            }
        }

        /// <summary>
        /// Connects the bridge for the data's type to the presenter, after disconnecting the one connected before.
        /// </summary>
        public TBridge ConnectBridge(TPresenter presenter, IUIData data)
        {
            RegisterBridges();
            DisconnectAllBridges();

            TBridge bridge = null;
            for (var type = data?.GetType(); type != null && bridge == null; type = type.BaseType)
                _registeredBridges.TryGetValue(type.Name, out bridge);

            if (bridge == null)
            {
                CurrentConnectedBridge = null;
                Debug.LogWarning($"[{GetType().Name}] '{data?.GetType().Name}' 데이터를 처리하는 브릿지가 없습니다.", this);
                return null;
            }

            CurrentConnectedBridge = bridge;
            bridge.Connect(presenter, data);
            return bridge;
        }

        public void DisconnectAllBridges()
        {
            RegisterBridges();
            foreach (var bridge in _registeredBridges.Values)
            {
                if (bridge)
                    bridge.Disconnect();
            }
        }
    }
}

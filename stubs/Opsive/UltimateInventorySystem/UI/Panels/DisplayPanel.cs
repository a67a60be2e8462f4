// Stand-in for Opsive.UltimateInventorySystem.UI.Panels.DisplayPanel (Opsive UIS UI): a panel that opens and closes its game object.
using System;
using UnityEngine;

namespace Opsive.UltimateInventorySystem.UI.Panels
{
    public class DisplayPanel : MonoBehaviour
    {
        protected bool m_IsOpen;

        public bool IsOpen => m_IsOpen;
        public event Action OnOpen;
        public event Action OnClose;

        public virtual void Open()
        {
            m_IsOpen = true;
            gameObject.SetActive(true);
            OnOpen?.Invoke();
        }

        public virtual void Close()
        {
            m_IsOpen = false;
            gameObject.SetActive(false);
            OnClose?.Invoke();
        }
    }
}

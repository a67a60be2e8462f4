using System.Collections.Generic;
using Opsive.UltimateInventorySystem.Core;
using Opsive.UltimateInventorySystem.Core.DataStructures;
using UnityEngine;
using UnityEngine.Events;

namespace TalviNex
{
    /// <summary>
    /// Runs, for an item, the events of the filters that accept it (e.g. a display table reacting by the kind
    /// of item placed on it). Every matching filter's event runs, in list order.
    /// </summary>
    public class InvokeUnityEventWithItemFiltering : MonoBehaviour
    {
        public interface IUnityEventItemFilter
        {
            UnityEvent OnExecute { get; }
            bool Filter(ItemDefinition itemDefinition);
        }

        [SerializeReference] private List<IUnityEventItemFilter> _filters = new List<IUnityEventItemFilter>();

        public void Invoke(ItemInfo itemInfo)
        {
            if (itemInfo.Item != null)
                Invoke(itemInfo.Item.ItemDefinition);
        }

        public void Invoke(ItemDefinition itemDefinition)
        {
            if (itemDefinition == null)
                return;

            foreach (var filter in _filters)
            {
                if (filter != null && filter.Filter(itemDefinition))
                    filter.OnExecute?.Invoke();
            }
        }
    }
}

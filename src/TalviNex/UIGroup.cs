/*
 * Defines a selector widget that steps through a fixed list of items and wraps around at both
 * ends. The non-generic base lets SettingsInputController call SelectLeft and SelectRight without
 * knowing the item type. UIGroup<T> holds the items, moves the index and calls Apply, which
 * updates the label and optional info text. Subclasses override Apply to also push item.Value into
 * the settings.
 */
using System;
using TalviNex.Utility.Attribute;
using TMPro;
using UnityEngine;
using UnityEngine.Localization.Components;
using UnityEngine.UIElements;

namespace TalviNex
{
    public abstract class UIGroup : MonoBehaviour
    {
        [SerializeField] protected TextMeshProUGUI _title;
        [SerializeField] protected TextMeshProUGUI _name;
        [SerializeField] protected LocalizeStringEvent _info;

        [ReadOnly]
        [SerializeField] protected int _currentItemIndex;

        public abstract void SelectLeft();

        public abstract void SelectRight();
    }

    public abstract class UIGroup<T> : UIGroup
    {
        [SerializeField] protected bool _changeInfoByElements = true;
        [SerializeField] protected BehaviourItem<T>[] _behaviourItems;

        /// <summary>
        /// Overrides should call this base method so the name and info text stay in step with the
        /// applied value.
        /// </summary>
        public virtual void Apply(BehaviourItem<T> item)
        {
            _name.text = item.Name;
            if (_changeInfoByElements)
            {
                _info.StringReference = item.Info;
            }
        }

        public override void SelectLeft()
        {
            _currentItemIndex--;

            // Wraps from the first item to the last. For example, with three items, index 0
            // becomes -1 and then 2.
            if (_currentItemIndex < 0)
                _currentItemIndex = _behaviourItems.Length - 1;

            Apply(_behaviourItems[_currentItemIndex]);
        }

        public override void SelectRight()
        {
            _currentItemIndex++;

            // Wraps from the last item back to index 0.
            if (_currentItemIndex >= _behaviourItems.Length)
                _currentItemIndex = 0;

            Apply(_behaviourItems[_currentItemIndex]);
        }
    }

    /// <summary>
    /// A serializable struct, so items can be filled in the inspector. Copies are independent
    /// unless changed in place through the array.
    /// </summary>
    [Serializable]
    public struct BehaviourItem<T>
    {
        public string Name;
        public UnityEngine.Localization.LocalizedString Info;
        public T Value;
    }
}

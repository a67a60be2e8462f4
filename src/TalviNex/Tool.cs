/*
 * Defines a tool component and the read-only view of its type and availability that tool slots
 * hold. Each public method invokes an inspector-wired UnityEvent. UseStart and UseEnd set Using
 * only after invoking their events, so start listeners still see Using as false and end listeners
 * still see it as true.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Serialization;

namespace TalviNex
{
    public interface IToolModelSchema
    {
        Tool.Type ToolType { get; }
        bool IsAvailable { get; }
    }

    public class Tool : MonoBehaviour, IToolModelSchema
    {
        // Definitions
        // ======================================================
        public enum Type
        {
            Hand,
            FishingRod,
            ButterflyNet,
            Quill,
            Broomstick,
            Pickaxe,
            Trowel,
            CatToy,
            Wand,
            Mop,
            WateringCan,
            /// <summary>
            /// None is fixed at 200, apart from the tools numbered 0 to 10, so adding tools before
            /// it leaves its serialized number unchanged.
            /// </summary>
            None = 200,
        }
        
        // Properties
        // ======================================================
        public Tool.Type ToolType => _toolType;
        
        /// <summary>
        /// Loads data saved under the name ToolType into this field.
        /// </summary>
        [FormerlySerializedAs("ToolType")] 
        [SerializeField] private Type _toolType;

        public bool IsAvailable
        {
            get => _isAvailable;
            set => _isAvailable = value;
        }
        [SerializeField] private bool _isAvailable = true;
        /// <summary>
        /// The icon name is the enum name, for example FishingRod, or None for the None value.
        /// </summary>
        public string IconName => _toolType.ToString();
        public bool Using { get; private set; }
        
        // SerializeFields
        // ======================================================
        [Space]
        [SerializeField] UnityEvent _onButtonPress = new UnityEvent();
        [SerializeField] UnityEvent _onButtonRelease = new UnityEvent();
        
        [SerializeField] UnityEvent _onUseStart = new UnityEvent();
        [SerializeField] UnityEvent _onUseEnd = new UnityEvent();
        
        [SerializeField] UnityEvent _onJustBeforeChange = new UnityEvent();
        
        // Methods
        // ======================================================
        public void ButtonPress()
        {
            _onButtonPress.Invoke();
        }

        public void ButtonRelease()
        {
            _onButtonRelease.Invoke();
        }

        public void UseStart()
        {
            _onUseStart.Invoke();
            
            Using = true;
        }
        
        public void UseEnd()
        {
            _onUseEnd.Invoke();
            
            Using = false;
        }
        
        public void OnJustBeforeChange()
        {
            _onJustBeforeChange.Invoke();
        }
    }
}

/*
 * Pushes a preset functional state onto a PropObject when Change is called. In the editor,
 * OnValidate fills the hidden reference from this object or its nearest parent when it is empty.
 */
using NaughtyAttributes;
using UnityEngine;
using TalviNex.GridBuildingSystem;

namespace TalviNex
{
    public class FunctionalPropStateChanger : MonoBehaviour
    {
        [HideInInspector]
        [SerializeField] private PropObject _propObject;
        
        [Label("변경할 상태")]
        [SerializeField] private FunctionalPropState _state = FunctionalPropState.State1;

        public void Change()
        {
            _propObject.FunctionalPropState = _state;
        }

        private void OnValidate()
        {
            if (!_propObject)
            {
                _propObject = GetComponentInParent<PropObject>();
            }
        }
    }
}

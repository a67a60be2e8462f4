/*
 * Base for components placed under a ManufactureMachine. It finds the machine in the parents,
 * builds a save key for each module, and offers empty virtual hooks for initialization, state
 * changes, progress changes, save and load that subclasses override.
 */
using NaughtyAttributes;
using UnityEngine;

namespace TalviNex.Manufacture.Module
{
    public abstract class ManufactureMachineModule : MonoBehaviour
    {
        [field: SerializeField, Label("가공 도구"), Required(
             "가공 도구 컴포넌트(ManufactureMachine)를 찾을 수 없습니다, 부모 오브젝트에 가공 도구 컴포넌트가 있어야 합니다."),
         ReadOnly]
        public ManufactureMachine Machine { get; private set; }
        
        protected string TypeID => Machine.TypeID;
        /// <summary>
        /// For a machine key K, a module whose postfix is "CrafterModule" saves under
        /// K_CrafterModule.
        /// </summary>
        protected string SaveKey => Machine.SaveKey + "_" + _saveKeyPostfix;
        
        /// <summary>
        /// Defaults to null, which leaves the key ending in "_", so modules that save should
        /// override it.
        /// </summary>
        protected virtual string _saveKeyPostfix
        {
            get;
        }

        protected virtual void OnValidate()
        {
            FetchAllDependencies();
        }

        public virtual void OnMachineInitialized()
        {
        }

        internal virtual void OnMachineStateChanged(Progression.ManufactureProgressionState state, bool initialize = false)
        {
        }

        internal virtual void OnMachineProgressChanged(float normalizedProgress, bool initialize = false)
        {
        }

        public virtual void OnSave()
        {
        }

        public virtual void OnLoad()
        {
        }

        /// <summary>
        /// Fills Machine only when it is unset, searching this object and its parents.
        /// </summary>
        protected virtual void FetchAllDependencies()
        {
            if (!Machine)
            {
                Machine = GetComponentInParent<ManufactureMachine>();
            }
        }

        [Button("의존 컴포넌트 모두 찾기")]
        private void Internal_FetchAllDependencies()
        {
            FetchAllDependencies();
        }
    }
}

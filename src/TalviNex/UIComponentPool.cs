/*
 * Keeps reusable UI components as children of a pivot: Return deactivates a component, parks it
 * there and runs the return callback, and Pulling hands back the first parked component or makes a
 * new one with the create callback.
 */
using UnityEngine;

namespace TalviNex
{
    public sealed class UIComponentPool<T> where T : Component
    {
        public delegate T OnCreate();
        public delegate void OnReturn(T component);

        private Transform _pivot;

        private OnCreate _onCreate;
        private OnReturn _onReturn;    
    
        public UIComponentPool(Transform pivot, OnCreate onCreate, OnReturn onReturn)
        {
            _pivot      = pivot;
            _onCreate   = onCreate;
            _onReturn   = onReturn;
        }

        public void Return(T component)
        {
            component.gameObject.SetActive(false);
            component.transform.SetParent(_pivot);
            _onReturn?.Invoke(component);
        }

        /// <summary>
        /// The component stays under the pivot and inactive; the caller must reparent it, otherwise
        /// the next call returns the same one.
        /// </summary>
        public T Pulling()
        {
            foreach (Transform transform in _pivot.transform)
            {
                T component = transform.GetComponent<T>();
                if (component != null)
                {
                    return component;
                }
            }

            var created = _onCreate.Invoke();
            created.transform.SetParent(_pivot, false);
            return created;
        }
    }
}

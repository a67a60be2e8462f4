/*
 * Base for pooled list rows: the pool activates the GameObject on get and deactivates it on
 * return, and subclasses fill its content in SetUp.
 */
using UnityEngine;

namespace TalviNex
{
    public abstract class ListViewElement<TData> : MonoBehaviour, IPooledGameObject
    {
        public GameObject Self => gameObject;
        
        void IPooledGameObject.OnGet() => Self.SetActive(true);
        void IPooledGameObject.OnReturn() => Self.SetActive(false);
        public abstract void SetUp(int index, TData data, IUIData uiData = null);

    }
}

/*
 * On every call, this finds the first EventSystem with FindObjectOfType. It then sets that
 * system's selected object to either the instigator or SelectedGameObject.
 */
using GameplayIngredients.Actions;
using UnityEngine;
using UnityEngine.EventSystems;

namespace TalviNex
{
    [GameplayIngredients.Callable("Action")]
    public class SetSelectedGameObjectOfEventSystemAction : ActionBase
    {
        public bool UsingInstigator;
        public GameObject SelectedGameObject;
        public override void Execute(GameObject instigator = null)
        {
            EventSystem eventSystem = FindObjectOfType<EventSystem>();

            if (UsingInstigator)
            {
                eventSystem.SetSelectedGameObject(instigator);
                // The early return stops SelectedGameObject from overriding the instigator.
                return;
            }
            eventSystem.SetSelectedGameObject(SelectedGameObject);
        }
    }
}

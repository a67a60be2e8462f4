/*
 * Serializable event types: one passes an interactor GameObject and its label, the other an
 * Interactable with a list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace TalviNex.Interaction
{
    [System.Serializable] public class InteractorEvent : UnityEvent<GameObject, string> { }

    [System.Serializable] public class InteractableEvent : UnityEvent<Interactable, List<Interactable>> { }
}

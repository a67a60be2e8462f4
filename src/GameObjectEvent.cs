/*
 * Serializable UnityEvent that passes a GameObject, so the Inspector can bind it.
 */
using UnityEngine;
using UnityEngine.Events;

[System.Serializable] public class GameObjectEvent : UnityEvent<GameObject> { }

using UnityEngine;
using UnityEngine.EventSystems;

namespace TalviNex
{
    /// <summary>
    /// 마나 불꽃 소품의 기능을 정의할 때 상속
    /// </summary>
    public interface IManaFlameProp
    {
        /// <summary>
        /// Implementers raise these events and listeners decide on grabbing, respawning or
        /// disconnecting.
        /// </summary>
        event System.Action OnGrab;
        event System.Action RequestRespawn;
        event System.Action RequestDisconnect;

        void PlaySpawnAnimation();
    }

    /// <summary>
    /// This derives from IEventSystemHandler, so it can be reached through ExecuteEvents.
    /// </summary>
    public interface IManaFlammableObject : IEventSystemHandler
    {
        void OnEnter();
        void OnExit();
    }
}

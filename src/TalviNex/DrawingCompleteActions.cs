/*
 * Defines pluggable actions that run with the drawn target's id after a drawing completes, chosen
 * per runner through SerializeReference. One action unlocks or counts up an encyclopedia entry and
 * reports through UnityEvents; the other unlocks a cat.
 */
using System;
using TalviNex.Cat;
using TalviNex.Creature;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Serialization;
using UnityEngine.Assertions;
using UnityEngine.Events;

namespace TalviNex
{
    public interface IDrawingCompleteAction
    {
        void Execute(string targetID);
    }

    [Serializable]
    public struct UnlockEncyclopediaDrawingTargetAction : IDrawingCompleteAction
    {
        [SerializeField] private UnityEvent _onAlreadyUnlocked;
        [SerializeField] private UnityEvent _onFinished;
        
        void IDrawingCompleteAction.Execute(string targetID)
        {
            if (!Encyclopedia.UnlockOrCountUp(targetID))
            {
                _onAlreadyUnlocked?.Invoke();
            }
            // Raised after every execution, whether or not the entry was already unlocked.
            _onFinished?.Invoke();
        }
    }
    [Serializable]
    public struct UnlockCatEncyclopediaDrawingTargetAction : IDrawingCompleteAction
    {
        void IDrawingCompleteAction.Execute(string targetID)
        {
            CatDataManager.Unlock(targetID);
        }
    }
}

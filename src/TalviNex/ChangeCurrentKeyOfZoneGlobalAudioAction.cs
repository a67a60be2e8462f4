/*
 * Sets the CurrentKey of an assigned ZoneGlobalAudio to the ChangeKeyAs string. The assignment
 * sits in a static method, so it can be called without an instance of this action.
 */
using System;
using GameplayIngredients;
using GameplayIngredients.Actions;
using UnityEngine;

namespace TalviNex
{
    using AudioControl;
    
    [Callable("Action")]
    public class ChangeCurrentKeyOfZoneGlobalAudioAction : ActionBase
    {
        [SerializeField]
        private ZoneGlobalAudio _zoneGlobalAudio;

        public string ChangeKeyAs;
        
        public override void Execute(GameObject instigator = null)
        {
            ChangeCurrentKey(_zoneGlobalAudio, ChangeKeyAs);
        }

        public static void ChangeCurrentKey(ZoneGlobalAudio audioToChange, string key)
        {
            audioToChange.CurrentKey = key;
        }
    }
}

/*
 * Pauses or resumes through PauseController for the selected PauseType. Each call carries a
 * PauseResumeExecuteInfo that names the caller and its source object.
 */
using System;
using GameplayIngredients;
using GameplayIngredients.Actions;
using TalviNex.Core;
using UnityEngine;

namespace TalviNex
{
    [Callable("Time")]
    [AddComponentMenu("Gameplay Ingredients/System/Pause | Resume Action")]
    public class PauseResumeAction : ActionBase
    {
        private enum ActionType
        {
            Pause,
            Resume
        }

        [SerializeField]
        private ActionType _actionType;
        public PauseType PauseType;
        
        public override void Execute(GameObject instigator = null)
        {
            // The caller label starts as "PauseResumeAction / Callable". If UniqueIDManager finds
            // a non-blank ID up the parent chain, that ID is appended in parentheses. For example,
            // "A1" gives "PauseResumeAction / Callable(A1)".
            string callerName = nameof(PauseResumeAction) + " / " + nameof(Callable);
            string unique = UniqueIDManager.GetUniqueIDFromParent(transform);
            if (string.IsNullOrWhiteSpace(unique) == false)
            {
                callerName = callerName + "(" + unique + ")";
            }
            
            switch (_actionType)
            {
                case ActionType.Pause:

                    // The second field reads "SceneName / ObjectName" for this component's
                    // GameObject.
                    PauseController.Pause(this.PauseType, new PauseResumeExecuteInfo(callerName, gameObject.scene.name + " / " + gameObject.name));
                    break;
                case ActionType.Resume:

                    PauseController.Resume(this.PauseType, new PauseResumeExecuteInfo(callerName, gameObject.scene.name + " / " + gameObject.name));
                    break;
            }
        }
    }
}

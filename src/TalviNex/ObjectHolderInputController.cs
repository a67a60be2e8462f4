/*
 * Relays hold and release requests as events, with static helpers that find the relay on a
 * GameObject and run the matching command. ObjectHoldUtility builds a HoldCommand or
 * ReleaseCommand, whose Execute calls StartHold or StartRelease, which raise OnStartHold or
 * OnStartRelease for whatever subscribers handle them.
 */
using System;
using UnityEngine;

namespace TalviNex
{
    [Obsolete("오브젝트 들기 기능이 범용성을 위해 대체되었습니다.")]
    public class ObjectHolderInputController : MonoBehaviour
    {
        /// <summary>
        /// The empty default handler lets the event be raised with no subscribers without a
        /// NullReferenceException.
        /// </summary>
        public event Action<GameObject> OnStartHold = _ => { };
        
        public event Action OnStartRelease = () => { };
        
        public void StartHold(GameObject prefab)
        {
            OnStartHold(prefab);
        }
        
        public void StartRelease()
        {
            OnStartRelease();
        }
    }
    
    [Obsolete("오브젝트 들기 기능이 범용성을 위해 대체되었습니다.")]
    public static class ObjectHoldUtility
    {
        public static void HoldObject(GameObject self, string targetPrefabName)
        {
            // A null self, or one without the controller, makes the call a silent no-op.
            if (self != null &&
                self.TryGetComponent<ObjectHolderInputController>(out var inputController))
            {
                // The command is created and executed at once and is not kept.
                var holdCommand = new HoldCommand(targetPrefabName, inputController);
                holdCommand.Execute();
            }
        }

        public static void ReleaseObject(GameObject self)
        {
            if (self != null &&
                self.TryGetComponent<ObjectHolderInputController>(out var inputController))
            {
                var releaseCommand = new ReleaseCommand(inputController);
                releaseCommand.Execute();
            }
        }
    }
}

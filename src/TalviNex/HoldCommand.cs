/*
 * Command that loads a prefab from Resources by name and passes it to an
 * ObjectHolderInputController, which raises its hold event to its subscribers.
 */
using UnityEngine;

namespace TalviNex
{
    [System.Obsolete("오브젝트 들기 기능이 범용성을 위해 대체되었습니다.")]
    public class HoldCommand : ICommand
    {
        private string _prefabName;

        private ObjectHolderInputController _objectHolderInputController;
        
        public HoldCommand(string prefabName, ObjectHolderInputController objectHolderInputController)
        {
            _prefabName = prefabName;
            _objectHolderInputController = objectHolderInputController;
        }
        
        public void Execute()
        {
            // Resources.Load returns null when no asset matches the name, and the as cast gives
            // null for a non-GameObject asset; either null still reaches StartHold.
            var holdObject = Resources.Load(_prefabName) as GameObject;
            _objectHolderInputController.StartHold(holdObject);
        }
    }
}

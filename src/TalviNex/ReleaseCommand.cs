/*
 * Command that tells an ObjectHolderInputController to raise its release event; it is
 * HoldCommand's counterpart and carries no prefab.
 */
namespace TalviNex
{
    [System.Obsolete("오브젝트 들기 기능이 범용성을 위해 대체되었습니다.")]
    public class ReleaseCommand : ICommand
    {
        private ObjectHolderInputController _objectHolderInputController;

        public ReleaseCommand(ObjectHolderInputController objectHolderInputController)
        {
            _objectHolderInputController = objectHolderInputController;
        }
        
        public void Execute()
        {
            _objectHolderInputController.StartRelease();
        }
    }
}

namespace TalviNex.GridBuildingSystem
{
    /// <summary>
    /// 그리드 커서를 이용한 작업에서 사용하는 Command 패턴의 인터페이스입니다.
    /// </summary>
    public interface IGridCursorOperationCommand
    {
        bool Execute();
        void Undo();
    }
}

namespace TalviNex
{
    /// <summary> 퍼레이드에서 사용되는 플레이어 오브젝트 클래스 </summary>
    public class PlayerParadeObject : ParadeNode
    {

    }
}

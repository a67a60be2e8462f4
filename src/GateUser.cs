using UnityEngine;

/// <summary>
/// 게이트를 사용할 수 있는 오브젝트에 붙이는 컴포넌트.
/// 이 컴포넌트가 없으면 어떠한 오브젝트도 게이트를 통과할 수 없다.
/// </summary>
public class GateUser : MonoBehaviour
{
}

using UnityEngine;

namespace TalviNex
{
    // 게임 세계 내에서 위치를 고정시킵니다 (ex 데미지 텍스트)
    public class WorldPositionAnchor : MonoBehaviour
    {
        private Vector2 _startPosition;

        private void Start()
        {
            // Stored as Vector2, so z is dropped and becomes 0 on each reset.
            _startPosition = transform.position;
        }

        private void Update()
        {
            transform.position = _startPosition;
        }
    }
}

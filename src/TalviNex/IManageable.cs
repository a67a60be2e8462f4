using UnityEngine.Events;

namespace TalviNex
{
    /// <summary>
    /// A recoverable value identified by Key; listeners get the instance on every change and a
    /// separate event when recovery completes.
    /// </summary>
    public interface IManageable
    {
        event UnityAction OnRecoveryCompleted; // 회복 완료시
        event UnityAction<IManageable> OnCurrentValueChanged; // 현재 값이 바뀐 경우(이벤트)
        string Key { get; } // 어떤 대상의 값인지 검색용 키
        bool IsAvailable { get; }
        float CurrentValue { get; } // 현재 값
        float MaxValue { get; } // 최대 값
        float RecoverEfficiency { get; } // 회복 정도(퍼센트)

        void Recover(float value);
    }
}

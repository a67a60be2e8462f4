/*
 * Watches a transform in a coroutine started from Start, comparing positions sampled
 * MovementCheckDelay seconds apart. A change beyond DifferenceTolerance marks it as moving.
 * OnMovement fires only on the switch into moving and OnStoppedMovement only on the switch out, so
 * repeated samples in the same state fire nothing.
 */
using UnityEngine;
using UnityEngine.Events;

public class MovementChecker : MonoBehaviour
{
    public Transform TransformToCheck;
    public float MovementCheckDelay = 0.25f; //이동한다면 몇초마다 체크되는가
    public float DifferenceTolerance = 0.01f;//이동 proc
    public UnityEvent OnStoppedMovement = new UnityEvent();
    public UnityEvent OnMovement = new UnityEvent();

    public bool IsMoving { get; private set; }
    public bool StopCheck;
    public bool EnableLog;

    private void Start()
    {
        StartCoroutine(CheckMovement());
    }

    private System.Collections.IEnumerator CheckMovement()
    {
        // StopCheck is read only here, so setting it ends the loop after the current wait
        // finishes.
        while (!StopCheck)
        {
            Vector3 prevPos = TransformToCheck.position;

            yield return new WaitForSeconds(MovementCheckDelay);

            Vector3 curPos = TransformToCheck.position;
            if (IsMovementOccur(prevPos, curPos, DifferenceTolerance))
            {
                if (!IsMoving)
                {
                    if(EnableLog) Debug.Log($"[이동 검사_이동 시작] {TransformToCheck.name}의 이동이 시작 되었습니다.");
                    OnMovement.Invoke();
                }

                IsMoving = true;
            }
            else
            {
                if (IsMoving)
                {
                    if (EnableLog) Debug.Log($"[이동 검사_이동 중지] {TransformToCheck.name}의 이동이 중지 되었습니다.");
                    OnStoppedMovement.Invoke();
                }

                IsMoving = false;
            }
        }
    }

    internal static bool IsMovementOccur(Vector3 prevPos, Vector3 curPos, float differenceTolerance)
    {
        // Z is ignored; with tolerance 0.01, an x shift of 0.02 counts as movement, while 0.005 on
        // both axes does not.
        return System.Math.Abs(prevPos.x - curPos.x) > differenceTolerance || System.Math.Abs(prevPos.y - curPos.y) > differenceTolerance;
    }
}

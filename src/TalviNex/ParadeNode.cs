using NaughtyAttributes;
using UnityEngine;

namespace TalviNex
{
    /// <summary> 퍼레이드에서 사용되는 노드 클래스 </summary>
    public abstract class ParadeNode : MonoBehaviour
    {
        //================================================================================
        // 변수
        //================================================================================

        /// <summary> 최대 반복 횟수 기본값 </summary>
        private const int MAX_ITERATION_COUNT = 100;

        //================================================================================
        // 프로퍼티
        //================================================================================
        #region 프로퍼티

        /// <summary> 대열에서 자신 앞의 노드 프로퍼티 </summary>
        public ParadeNode Front { get; set; }

        /// <summary> 대열에서 자신 뒤의 노드 프로퍼티 </summary>
        public ParadeNode Rear { get; set; }

        /// <summary> 대열에서 앞의 노드가 있는지 확인하는 프로퍼티 </summary>
        public bool HasFront { get; private set; }

        /// <summary> 대열에서 대표가 되는 헤드 노드 프로퍼티 </summary>
        public ParadeNode Head
        {
            // Walks forward to the first node; the iteration cap stops the walk if the links ever
            // form a loop.
            get
            {
                var node = this;
                int iterationCount = 0;

                while (node.Front != null)
                {
                    if (CheckMaxIterationCount(iterationCount))
                    {
                        break;
                    }
                    iterationCount++;

                    node = node.Front;
                }

                return node;
            }
        }

        /// <summary> 대열에서 뒤쪽 끝에 있는 꼬리 노드 프로퍼티 </summary>
        public ParadeNode Tail
        {
            // Walks backward to the last node, capped the same way as Head.
            get
            {
                var node = this;
                int iterationCount = 0;

                while (node.Rear != null)
                {
                    if (CheckMaxIterationCount(iterationCount))
                    {
                        break;
                    }
                    iterationCount++;

                    node = node.Rear;
                }

                return node;
            }
        }

        #endregion

        //================================================================================
        // 인스펙터 편의 기능
        //================================================================================
        #region 인스펙터 편의 기능

        [Button("연결 해제", EButtonEnableMode.Playmode)]
        private void UnlinkBtn()
        {
            Unlink(false);
        }

        [Button("연결 해제 (뒤에 연결된 모든 노드도 연쇄적으로 연결 해제)", EButtonEnableMode.Playmode)]
        private void UnlinkChainBtn()
        {
            Unlink(true);
        }

        [Button("대열에서 자신만 빠지기", EButtonEnableMode.Playmode)]
        private void UnlinkAloneBtn()
        {
            UnlinkAlone();
        }

        #endregion

        //================================================================================
        // 기능
        //================================================================================
        #region 기능

        /// <summary> 퍼레이드 체인 맨 뒤에 붙이기 </summary>
        public void AddNodeAtLast(ParadeNode node)
        {
            // Linking to the tail, not to this node, keeps the chain single-file when several
            // nodes join the same leader.
            node.SetFrontNode(Tail);
        }

        // 외부에서 직접 설정하지 마십시오.
        // 연결을 설정하려면 AddNodeAtLast(ParadeNode node)을 대신 사용하십시오.
        // 연결 해제는 Unlink()를 사용하십시오.
        // 시스템 외에는 사용할 수 없도록 internal로 설정합니다.

        /// <summary> 앞의 노드를 직접 설정함 </summary>
        internal void SetFrontNode(ParadeNode node)
        {
            // Clears the old front's back link first so it no longer points at this node after the
            // move.
            if (Front)
            {
                Front.Rear = null;
            }

            // HasFront is set only here, so it stays in step with Front only when links are
            // changed through this method.
            HasFront = node != null;
            Front = node;

            if (HasFront)
            {
                // Overwrites whatever Rear the new front had; a node already behind it loses its
                // back reference but keeps its own Front.
                node.Rear = this;
                Debug.Log($"[ParadeNode] '{gameObject.name}'이(가) '{node.name}'의 뒤를 따라다니기 시작합니다.");
            }
            else
            {
                Debug.Log($"[ParadeNode] '{gameObject.name}'이(가) 아무도 따라다니지 않습니다.");
            }
        }

        /// <summary> 자신 이하 모든 노드의 연결을 해제함 </summary>
        public void Unlink(bool unlinkChain = true)
        {
            var node = this;
            int iterationCount = 0;

            while (node != null)
            {
                if (CheckMaxIterationCount(iterationCount))
                {
                    break;
                }
                iterationCount++;

                // Clearing the front link also clears the front's Rear, but this node's own Rear
                // is still read on the next line.
                node.SetFrontNode(null);
                node = node.Rear;

                // 체인 전체를 연결 해제하는 게 아니라면 한 노드의 연결만 해제한 후 루프 종료
                if (!unlinkChain) { break; }
            }
        }

        /// <summary> 체인 사이에서 자신만 빠져나오기 </summary>
        public void UnlinkAlone()
        {
            // Neighbours are saved before unlinking because Unlink(false) clears Front and the
            // Rear link of the front.
            var front = Front;
            var rear = Rear;
            Unlink(false);

            SetFrontNode(null);
            if (rear)
            {
                // The rear node closes the gap by following the old front; with no front it
                // becomes a head.
                rear.SetFrontNode(front);
            }
        }

        /// <summary>
        /// Returns true once more than 100 steps were taken, logging a warning so a looped chain
        /// does not hang the frame.
        /// </summary>
        private bool CheckMaxIterationCount(int iterationCount)
        {
            if (iterationCount > MAX_ITERATION_COUNT)
            {
                Debug.LogWarning($"[{nameof(ParadeNode)}] '{gameObject.name}'에서 최대 반복 횟수 '{MAX_ITERATION_COUNT}'을 초과했습니다.\n" +
                                 "무한 루프 조건을 만족했을 수 있습니다.", gameObject);
                return true;
            }
            return false;
        }

        #endregion
    }
}

using System.Collections.Generic;
using UnityEngine;

namespace TalviNex.ObjectFollow
{
    /// <summary>
    /// Records the leader's position each frame and places followers along that trail at spaced
    /// distances.
    /// </summary>
    public class ObjectFollowController : MonoBehaviour
    {
        //================================================================================
        // 구조체
        //================================================================================

        /// <summary> 위치 기록 구조체 </summary>
        private struct RecordPosition
        {
            public Vector2 Position; // 기록된 위치
            public float DeltaDistance; // 전 기록으로부터 거리

            /// <summary> 생성자 </summary>
            public RecordPosition(Vector2 position)
            {
                Position = position;
                DeltaDistance = 0f;
            }
        }

        //================================================================================
        // Follower
        //================================================================================

        /// <summary> 대열의 맨 뒤에 위치하는 가상의 follower </summary>
        private class VirtualFollower : IFollower
        {
            /// <summary>
            /// Placeholder kept last in the list so the trail is kept as long as the real followers
            /// need, and old records can be trimmed behind it.
            /// </summary>
            public float FrontDistance => 0.5f;
            public float BackDistance => 0.5f;

            public Vector2 Position { get; set; }

            public void OnFollow(ObjectFollowController followController, Vector2 initialPosition, Vector2 direction)
            {
            }

            public void OnUnfollow()
            {
            }
        }

        //================================================================================
        // 변수
        //================================================================================

        /// <summary> 대열에 있는 follower들 </summary>
        private readonly List<IFollower> _followers = new();
        /// <summary> 기록된 위치들 </summary>
        private readonly List<RecordPosition> _positionRecords = new();

        //================================================================================
        // MonoBehaviour API
        //================================================================================
        #region MonoBehaviour API

        private void Awake()
        {
            // Added in Awake so the list is never empty and inserting before the last slot always
            // has a slot to insert before.
            _followers.Add(new VirtualFollower());
        }

        /// <summary>
        /// Runs in LateUpdate so the record holds the leader's position after its movement this
        /// frame.
        /// </summary>
        private void LateUpdate()
        {
            if (_followers.Count <= 0) { return; } // 대열에 아무도 없으면 종료

            var recordPos = new RecordPosition(transform.position);

            // 이전 기록이 있다면 거리 정보 갱신
            if (_positionRecords.Count > 0)
            {
                var lastRecordPos = _positionRecords[^1];
                // Frames without movement get a DeltaDistance of zero and are dropped during
                // placement.
                recordPos.DeltaDistance = Vector2.Distance(recordPos.Position, lastRecordPos.Position);
            }

            _positionRecords.Add(recordPos);

            UpdateFollowerPositions();
        }

        #endregion

        //================================================================================
        // 기능
        //================================================================================
        #region 기능

        // 외부에서 호출될 수 있는 공개 인터페이스
        // follower의 OnFollow()에서 this(ObjectFollowController)를 받기 때문에 잘 알지 않기 이상 외부에서 수동으로 추가하지 마십시오.

        /// <summary> Follower를 대열에 추가함 </summary>
        public void AddFollower(IFollower follower)
        {
            if (_followers.Contains(follower))
            {
                if (follower is Object obj)
                {
                    Debug.LogWarning($"[{nameof(ObjectFollowController)}] '{obj.name}'은 이미 '{this.name}'를 따라가고 있습니다.", obj);
                }
                return;
            }

            // A new follower starts at the oldest kept record, the far end of the trail, facing
            // along its first segment.
            var initPos = _positionRecords.Count > 0 ? _positionRecords[0].Position : (Vector2)transform.position;
            // With fewer than two records the direction can be zero, and normalising gives a zero
            // vector.
            var initDir = _positionRecords.Count > 1 ? _positionRecords[1].Position - _positionRecords[0].Position : (Vector2)transform.position - initPos;

            follower.OnFollow(this, initPos, initDir.normalized);

            // The VirtualFollower stays at the end, so real followers keep their join order ahead
            // of it.
            _followers.Insert(_followers.Count - 1, follower); // 맨 뒤에는 항상 VirtualFollower가 있으므로 그 앞에 추가
        }

        /// <summary> Follower를 대열에서 제거함 </summary>
        public void RemoveFollower(IFollower follower)
        {
            if (_followers.Remove(follower))
            {
                // OnUnfollow is called only if the follower was actually in the list.
                follower.OnUnfollow();
            }
        }

        /// <summary> Follower 위치 갱신 </summary>
        private void UpdateFollowerPositions()
        {
            var layerDistance = 0f;
            for (int i = 0; i < _followers.Count; i++)
            {
                var follower = _followers[i];

                // 파괴된 follower는 대열에서 제거
                if (follower is Object destroyedObj && destroyedObj == null)
                {
                    _followers.RemoveAt(i); i--; continue;
                }

                // The first follower uses its own front gap twice; later ones add the previous
                // follower's back gap to their own front gap.
                var backDistance = i > 0 ? _followers[i - 1].BackDistance : _followers[i].FrontDistance;
                // Distances add up along the line: with 0.5 gaps each, followers sit 1, 2, 3 units
                // back along the trail.
                layerDistance += follower.FrontDistance + backDistance;

                var distance = layerDistance;
                // Walks the records from newest to oldest, consuming each segment length until the
                // target distance falls inside one.
                for (int j = _positionRecords.Count - 1; j > 0; j--)
                {
                    var record = _positionRecords[j];

                    // 이동 거리가 없는 기록은 제거
                    if (record.DeltaDistance <= 0f)
                    {
                        _positionRecords.RemoveAt(j); continue;
                    }

                    if (distance <= record.DeltaDistance)
                    {
                        var t = 0f;
                        if (record.DeltaDistance > 0f)
                        {
                            t = distance / record.DeltaDistance;
                        }
                        // Interpolates from the newer record toward the older one by the fraction
                        // of that segment still to go.
                        follower.Position = Vector2.Lerp(record.Position, _positionRecords[j - 1].Position, t);

                        // 자신의 순서가 대열 맨 끝이 아닐 경우 루프 종료
                        if (i != _followers.Count - 1)
                        {
                            break;
                        }
                        // 사용한 인덱스 앞 쪽의 리스트는 사용하지 않기 때문에 제거
                        _positionRecords.RemoveRange(0, j - 1);

                        break;
                    }
                    // If the trail is shorter than the distance, the follower keeps its previous
                    // position this frame.
                    distance -= record.DeltaDistance;
                }
            }
        }

        #endregion
    }
}

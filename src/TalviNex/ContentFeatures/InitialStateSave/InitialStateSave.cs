/*
 * Snapshots one value per listed GameObject and writes those values back on request, so that part
 * of a scene can be returned to how it started. The generic base keeps the snapshots in the same
 * order as the object list. A derived class decides what to capture and how to apply it;
 * InitialStateSave_Positions uses world positions. With the default flag the snapshot is taken in
 * Awake, and the inspector buttons retake it or reset it during play.
 */
using System.Collections.Generic;
using System.Linq;
using NaughtyAttributes;
using UnityEngine;

namespace  TalviNex.ContentFeatures.InitialStateSave
{
    public abstract class InitialStateSave : MonoBehaviour
    {
        public abstract void SaveInitialState();
        public abstract void ResetInitialState();
    }

    public abstract class InitialStateSave<TState> : InitialStateSave
    {
        [SerializeField]
        [Label("자동으로 초기 상태 저장")]
        private bool _saveStateOnAwake = true;

        [SerializeField]
        [Label("관리 오브젝트 목록")]
        private List<GameObject> _objects = new List<GameObject>();
        /// <summary>
        /// Filled only by SaveInitialState. Index i holds the state for _objects[i], so a reset
        /// depends on both lists keeping the same order.
        /// </summary>
        private readonly List<TState> _initialObjectStates = new List<TState>();

        /// <summary>
        /// 현재 상태를 초기 상태로 저장합니다.
        /// </summary>
        [Button("초기 상태 저장", EButtonEnableMode.Playmode)]
        public override void SaveInitialState()
        {
            // Clearing first makes a retake replace the old snapshot instead of appending to it.
            _initialObjectStates.Clear();
            _initialObjectStates.AddRange(_objects.Select(ToInitialState));
        }

        /// <summary>
        /// 저장한 초기 상태로 되돌립니다.
        /// </summary>
        [Button("원래 상태로 리셋", EButtonEnableMode.Playmode)]
        public override void ResetInitialState()
        {
            // A count mismatch means the object list changed after the snapshot, for example 4
            // saved and 5 now listed, so pairing by index would be wrong and nothing is applied.
            if (_objects.Count != _initialObjectStates.Count)
            {
                Debug.LogWarning($"[{nameof(InitialStateSave_Positions)}] " +
                                 $"오브젝트 목록이 초기 상태와 달라졌습니다. 리셋되지 않습니다.");

                return;
            }

            for (int i = 0; i < _objects.Count; i++)
            {
                ApplyInitialState(_objects[i], _initialObjectStates[i]);
            }
        }

        protected abstract TState ToInitialState(GameObject obj);
        protected abstract void ApplyInitialState(GameObject obj, TState initialState);

        /// <summary>
        /// A subclass that overrides Awake must call this base method to keep the automatic
        /// snapshot.
        /// </summary>
        protected virtual void Awake()
        {
            if (_saveStateOnAwake)
            {
                SaveInitialState();
            }
        }

        [Button("하위 오브젝트 자동으로 등록하기", EButtonEnableMode.Editor)]
        private void AddChildObjects()
        {
            _objects.Clear();

            // Iterating a Transform yields only its direct children, so grandchildren are not
            // registered.
            _objects.AddRange(transform
                .Cast<Transform>()
                .Where(tr => tr.gameObject.activeSelf) // 비활성화 된 오브젝트는 제외합니다.
                .Select(tr => tr.gameObject));
        }
    }

    public class InitialStateSave_Positions : InitialStateSave<Vector3>
    {
        protected override Vector3 ToInitialState(GameObject obj) =>
            obj.transform.position;

        protected override void ApplyInitialState(GameObject obj, Vector3 initialState) =>
            obj.transform.position = initialState;
    }
}

// Stand-in for UnityEngine.ResourceManagement.AsyncOperations.AsyncOperationHandle and AsyncOperationHandle<T> (Unity Addressables): handles on operations the registry completes at once. One family, one file.
using System;
using System.Collections;
using System.Threading.Tasks;

namespace UnityEngine.ResourceManagement.AsyncOperations
{
    internal sealed class AddressableOperation
    {
        public object Result;
        public AsyncOperationStatus Status;
        public Exception Exception;
        public bool Done, Released;
        public Action<object> Completed;
        public void Finish(object result, Exception error)
        {
            Result = result; Exception = error; Status = error == null ? AsyncOperationStatus.Succeeded : AsyncOperationStatus.Failed; Done = true;
            var c = Completed; Completed = null; c?.Invoke(this);
        }
    }

    public struct AsyncOperationHandle<TObject> : IEnumerator, IEquatable<AsyncOperationHandle<TObject>>
    {
        internal readonly AddressableOperation m_Op;
        internal AsyncOperationHandle(AddressableOperation op) { m_Op = op; }

        public TObject Result => m_Op != null && m_Op.Result is TObject t ? t : default;
        public AsyncOperationStatus Status => m_Op?.Status ?? AsyncOperationStatus.None;
        public bool IsDone => m_Op == null || m_Op.Done;
        public float PercentComplete => IsDone ? 1f : 0f;
        public Exception OperationException => m_Op?.Exception;
        public string DebugName => typeof(TObject).Name;
        /// <summary>
        /// The task is built at once from Result, so an unfinished operation yields an
        /// already-completed task holding default.
        /// </summary>
        public Task<TObject> Task => System.Threading.Tasks.Task.FromResult(Result);
        public bool IsValid() => m_Op != null && !m_Op.Released;
        /// <summary>
        /// This returns Result without blocking; before Finish runs it is default.
        /// </summary>
        public TObject WaitForCompletion() => Result;
        public event Action<AsyncOperationHandle<TObject>> Completed
        {
            add { var self = this; if (IsDone) value(self); else m_Op.Completed += _ => value(self); }
            // Remove is empty, so a handler added before completion still runs. Unity's handle
            // removes it.
            remove { }
        }
        public static implicit operator AsyncOperationHandle(AsyncOperationHandle<TObject> h) => new AsyncOperationHandle(h.m_Op);

        object IEnumerator.Current => null;
        bool IEnumerator.MoveNext() => !IsDone;
        void IEnumerator.Reset() { }
        public bool Equals(AsyncOperationHandle<TObject> other) => m_Op == other.m_Op;
        public override int GetHashCode() => m_Op?.GetHashCode() ?? 0;
    }

    public struct AsyncOperationHandle : IEnumerator, IEquatable<AsyncOperationHandle>
    {
        internal readonly AddressableOperation m_Op;
        internal AsyncOperationHandle(AddressableOperation op) { m_Op = op; }

        public object Result => m_Op?.Result;
        public AsyncOperationStatus Status => m_Op?.Status ?? AsyncOperationStatus.None;
        public bool IsDone => m_Op == null || m_Op.Done;
        public float PercentComplete => IsDone ? 1f : 0f;
        public Exception OperationException => m_Op?.Exception;
        public bool IsValid() => m_Op != null && !m_Op.Released;
        public object WaitForCompletion() => Result;
        public AsyncOperationHandle<T> Convert<T>() => new AsyncOperationHandle<T>(m_Op);
        public event Action<AsyncOperationHandle> Completed
        {
            add { var self = this; if (IsDone) value(self); else m_Op.Completed += _ => value(self); }
            remove { }
        }
        object IEnumerator.Current => null;
        bool IEnumerator.MoveNext() => !IsDone;
        void IEnumerator.Reset() { }
        public bool Equals(AsyncOperationHandle other) => m_Op == other.m_Op;
        public override int GetHashCode() => m_Op?.GetHashCode() ?? 0;
    }
}

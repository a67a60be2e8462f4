/*
 * Runs actions on the Unity main thread. Before the first scene loads, it records that thread's ID
 * and synchronization context. Later, an action either runs inline when the caller is already on
 * that thread or is posted to that context. Post does not wait for the action, while InvokeAsync
 * returns a task that completes or faults when the posted action finishes. Both depend on
 * Initialize having run first.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;
using Object = UnityEngine.Object;

namespace TalviNex
{
    /// <summary>
    /// 특정 로직을 메인 스레드에서 실행하도록 강제하는 컨테이너 클래스.
    /// </summary>
    public static class MainThreadDispatcher
    {
        private static int _mainThreadID;
        private static SynchronizationContext _unityCtx;
        
        // 메인 스레드 정보를 받아 둔다.
        [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
        private static void Initialize()
        {
            _mainThreadID = Thread.CurrentThread.ManagedThreadId;

            // Fails loudly here rather than leaving a null context for the first off-thread post.
            _unityCtx = SynchronizationContext.Current
                        ?? throw new System.InvalidOperationException(
                            "Unity 컨텍스트가 준비되지 않았습니다."+
                            "이 예외는 일반적으로 출력될 수 없습니다."+
                            "출력된다면 Unity의 초기화 주기가 훼손 됐다는 의미이므로,"+
                            "최근 추가된 초기화 로직들을 점검해 주세요.");
        }

        public static bool IsMainThread
        {
            get
            {
                // Before Initialize runs, the stored ID is zero, which matches no managed thread.
                return Thread.CurrentThread.ManagedThreadId == _mainThreadID;
            }
        }

        /// <summary>
        /// 메인 스레드로 실행을 강제하는 메서드.
        /// </summary>
        /// <param name="action">실행할 액션</param>
        public static void Post(Action action)
        {
            if (IsMainThread)
            {
                action();
                return;
            }
            // Queued without waiting; an exception thrown by the action surfaces on the main
            // thread, not to the caller.
            _unityCtx.Post(_ =>
            {
                action();
            }, null);
        }

        /// <summary>
        /// 메인 스레드로 실행을 강제하는 메서드.
        /// </summary>
        /// <param name="action">실행할 액션</param>
        /// <returns>작업 결과가 포함된 Task 타입</returns>
        public static System.Threading.Tasks.Task InvokeAsync(Action action)
        {
            if (IsMainThread)
            {
                action();
                return System.Threading.Tasks.Task.CompletedTask;
            }
            
            // Continuations run asynchronously, so the awaiting code does not resume inline inside
            // the posted callback on the main thread.
            var tcs = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);

            _unityCtx.Post(_ =>
            {
                try
                {
                    action();
                    tcs.TrySetResult(true);
                }
                catch (Exception ex)
                {
                    // The exception is moved into the task, so an awaiting caller sees it.
                    tcs.TrySetException(ex);
                }
            }, null);

            return tcs.Task;
        }
    }
}

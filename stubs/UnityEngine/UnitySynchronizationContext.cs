// Stand-in for Unity's UnitySynchronizationContext (Unity engine): work posted from any thread runs on the main thread in the frame loop.
using System;
using System.Collections.Generic;
using System.Threading;

namespace UnityEngine
{
    public sealed class UnitySynchronizationContext : SynchronizationContext
    {
        readonly Queue<(SendOrPostCallback cb, object state)> m_Queue = new Queue<(SendOrPostCallback, object)>();
        readonly int m_MainThreadId;
        internal static readonly UnitySynchronizationContext s_Main = new UnitySynchronizationContext(Thread.CurrentThread.ManagedThreadId);

        UnitySynchronizationContext(int mainThreadId) { m_MainThreadId = mainThreadId; }

        internal static void Install() { if (Current == null) SetSynchronizationContext(s_Main); }

        public override void Post(SendOrPostCallback d, object state) { lock (m_Queue) m_Queue.Enqueue((d, state)); }
        public override void Send(SendOrPostCallback d, object state)
        {
            // This stub also runs inline when Current is this context, even off the main thread;
            // Unity runs inline only on the main thread.
            if (Thread.CurrentThread.ManagedThreadId == m_MainThreadId || Current == this) { d(state); return; }
            using var done = new ManualResetEventSlim();
            Post(s => { try { d(s); } finally { done.Set(); } }, state);
            done.Wait();
        }
        /// <summary>
        /// This stub returns itself, unlike Unity, which returns a new context that shares this
        /// queue.
        /// </summary>
        public override SynchronizationContext CreateCopy() => this;

        internal void Clear() { lock (m_Queue) m_Queue.Clear(); }

        internal void ExecuteTasks()
        {
            while (true)
            {
                (SendOrPostCallback cb, object state) item;
                lock (m_Queue) { if (m_Queue.Count == 0) return; item = m_Queue.Dequeue(); }
                try { item.cb(item.state); } catch (Exception e) { PlayerLoopRunner.Report(e); }
            }
        }
    }
}

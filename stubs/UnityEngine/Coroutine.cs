// Stand-in for UnityEngine.Coroutine (Unity engine): a running IEnumerator stack stepped by PlayerLoopRunner.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour m_Owner;
        internal readonly IEnumerator m_Root;
        internal string m_MethodName;
        readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
        internal bool m_Done;
        PlayerLoopRunner.Phase m_WaitPhase;
        Func<bool> m_Ready;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine) { m_Owner = owner; m_Root = routine; m_Stack.Push(routine); }

        internal void Stop() { if (m_Done) return; m_Done = true; m_Owner?.m_Coroutines.Remove(this); }

        internal bool IsReady(PlayerLoopRunner.Phase phase) => !m_Done && phase == m_WaitPhase && (phase == PlayerLoopRunner.Phase.EndOfFrame || Time.frameCount > m_WaitFrame) && (m_Ready == null || m_Ready());
        int m_WaitFrame;

        internal void Step(PlayerLoopRunner.Phase phase)
        {
            m_Ready = null;
            while (!m_Done)
            {
                if (m_Owner != null && (m_Owner.m_Destroyed || !m_Owner.m_GameObject.activeInHierarchy)) { Stop(); return; }
                var top = m_Stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e) { PlayerLoopRunner.Report(e); Stop(); return; }
                if (m_Done) return;
                if (!moved) { m_Stack.Pop(); if (m_Stack.Count == 0) { Stop(); return; } continue; }
                var y = top.Current;
                switch (y)
                {
                    case null: Wait(PlayerLoopRunner.Phase.Update, null); return;
                    case WaitForSeconds ws: { var until = Time.time + ws.m_Seconds; Wait(PlayerLoopRunner.Phase.Update, () => Time.time >= until); return; }
                    case WaitForEndOfFrame _: Wait(PlayerLoopRunner.Phase.EndOfFrame, null); return;
                    case WaitForFixedUpdate _: Wait(PlayerLoopRunner.Phase.Fixed, null); return;
                    case Coroutine co: Wait(PlayerLoopRunner.Phase.Update, () => co.m_Done); return;
                    case AsyncOperation ao: Wait(PlayerLoopRunner.Phase.Update, () => ao.isDone); return;
                    case CustomYieldInstruction cy: if (!cy.keepWaiting) continue; Wait(PlayerLoopRunner.Phase.Update, () => !cy.keepWaiting); return;
                    case IEnumerator nested: m_Stack.Push(nested); continue;
                    default: Wait(PlayerLoopRunner.Phase.Update, null); return;
                }
            }
        }
        void Wait(PlayerLoopRunner.Phase phase, Func<bool> ready) { m_WaitPhase = phase; m_Ready = ready; m_WaitFrame = Time.frameCount; }
    }
}

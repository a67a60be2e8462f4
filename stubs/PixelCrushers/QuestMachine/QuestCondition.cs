// Stand-in for PixelCrushers.QuestMachine.QuestCondition (Quest Machine): a condition that calls back once it becomes true.
using System;
using System.Collections.Generic;

namespace PixelCrushers.QuestMachine
{
    public abstract class QuestCondition : QuestSubasset
    {
        static readonly List<QuestCondition> s_checking = new List<QuestCondition>();

        Action m_trueAction;
        public bool isChecking => m_trueAction != null;

        public virtual void StartChecking(Action trueAction)
        {
            m_trueAction = trueAction;
            if (!s_checking.Contains(this)) s_checking.Add(this);
            Check();
        }

        public virtual void StopChecking()
        {
            m_trueAction = null;
            s_checking.Remove(this);
        }

        protected virtual bool IsTrue() => false;

        public void Check()
        {
            if (m_trueAction != null && IsTrue()) SetTrue();
        }

        protected void SetTrue()
        {
            var action = m_trueAction;
            StopChecking();
            action?.Invoke();
        }

        // Polled conditions (such as Lua conditions) are checked again here.
        public static void CheckAll()
        {
            foreach (var c in s_checking.ToArray()) if (c != null) c.Check();
        }
    }
}

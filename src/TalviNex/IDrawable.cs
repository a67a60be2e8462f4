/*
 * Declares an object that is drawn over time, with progress against a required time, an ID, a
 * kind, and start, step, cancel, complete and finish callbacks.
 */
using System;

namespace TalviNex
{
    public interface IDrawable
    {
        float Progress { get; }
        float RequiredTime { get; }

        string ID { get; }
        DrawableType Type {get;}

        void DrawingStart();
        void Drawing();
        void DrawingCancel(string targetID);
        void DrawingComplete(string targetID);
        void DrawingFinish(string targetID, bool completed);
        
        [Serializable]
        public enum DrawableType { Creature, Cat }
    }
}

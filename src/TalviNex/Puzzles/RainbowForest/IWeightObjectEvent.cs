/*
 * Defines the same two weight values as the Hangable Weight enum, and a handler interface for a
 * prop's hang, release, puzzle move-down finish and success events.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace TalviNex.Puzzles.RainbowForest
{
    public enum Weight
    {
        /// <summary>
        /// 가벼움
        /// </summary>
        [InspectorName("가벼움")]
        Light = 1,

        /// <summary>
        /// 무거움 (엘리 무게)
        /// </summary>
        [InspectorName("무거움 (엘리 무게)")]
        Heavy = 2,
    }

    /// <summary>
    /// Extends IEventSystemHandler, so implementers can be reached through Unity's ExecuteEvents.
    /// </summary>
    internal interface IWeightObjectEvent : IEventSystemHandler
    {
        void OnHang(Transform puzzlePropTransform, Transform hangingPointTransform);
        void OnRelease(Transform puzzlePropTransform, Vector2 landingPoint);
        void OnPuzzleMoveDownFinished(Transform puzzlePropTransform);
        void OnSuccess(Transform puzzlePropTransform);
    }
}

/*
 * Defines two weight levels, Light as 1 and Heavy as 2, and a hangable object whose weight can be
 * read and changed.
 */
using UnityEngine;

namespace TalviNex.Hangable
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

    public interface IWeightObject : IHangable
    {
        Weight Weight
        {
            get;
            set;
        }
    }
}

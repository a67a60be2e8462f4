/*
 * Describes a broomstick as a vehicle with a grade, type and stat profile.
 */
using TalviNex.Core.ContentDatabase;
using UnityEngine;

namespace TalviNex
{
    public interface IBroomstick : IVehicle
    {
        BroomstickGrade Grade { get; }
        BroomstickType Type { get; }
        BroomstickStatProfile StatProfile { get; }
    }
}

/*
 * Saved state of one spawned object: its position and whether and when it disappeared.
 */
using TalviNex.Time;
using UnityEngine;

namespace TalviNex
{
    public interface ISpawnedObjectData
    {
        Vector3 Position { get; set; }    
        bool Disappeared { get; set; }
        GameDateTime DisappearedTime { get; set; }
    }
}

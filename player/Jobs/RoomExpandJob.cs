// The decorating room's expansion. The grid-building room (3 region cells wide, 3 high) gets its
// GridSpaceExpander: the room's right edge, left edge and height follow their expansion levels (global variables $0203,
// $0204, $0205; right 2 then 3 region cells, left 0, height 3), and the border's corners are placed at the room's
// bounds. Prints the room's bounds (in grid cells) and two corners at right level 0 and 1.
using System.IO;
using TalviNex.GridBuildingSystem;
using UnityEngine;

namespace TalviNex.Player
{
    public static class RoomExpandJob
    {
        public static int Run(string[] args, TextReader input, TextWriter output)
        {
            GridBuildingJob.Setup();
            var room = GridBuildingJob.Space.gameObject;
            Transform Corner(string name) => UIJobs.Child(room, name).transform;
            UIJobs.Add<GridSpaceExpander>(room, "_rightUpCornerTransform", Corner("RightUp"), "_rightDownCornerTransform", Corner("RightDown"),
                "_leftUpCornerTransform", Corner("LeftUp"), "_leftDownCornerTransform", Corner("LeftDown"), "_downEdgeTransform", Corner("DownEdge"),
                "_rightExpandLevelID", 203, "_rightExpandCellValues", new System.Collections.Generic.List<int> { 2, 3 },
                "_leftExpandLevelID", 204, "_leftExpandCellValues", new System.Collections.Generic.List<int> { 0 },
                "_bottomExpandLevelID", 205, "_bottomExpandCellValues", new System.Collections.Generic.List<int> { 3 });
            string State()
            {
                GridBuildingJob.Space.GetPropState(Vector2Int.zero);
                return $"bounds {GridBuildingJob.Space.Bounds}, right-up corner {room.transform.Find("RightUp").position}, left-down corner {room.transform.Find("LeftDown").position}";
            }
            output.WriteLine("level 0: " + State());
            GlobalVariable.Set(203, 1);
            output.WriteLine("level 1: " + State());
            return 0;
        }
    }
}

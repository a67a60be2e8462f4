
/*
 * Record of the player's current scene and a 3D position; CoordinateInfo is a bare X/Y/Z holder
 * with no constructor, so its fields start at zero until set.
 */
namespace TalviNex
{
    public class Log_PlayerTracker : InGameLogSchema
    {
        public CoordinateInfo Coordinate = new();
        public string CurrentScene = string.Empty;

        /// <summary>
        /// currentScene comes first in this parameter list, the reverse of the field order.
        /// </summary>
        public Log_PlayerTracker(
            string currentScene,
            CoordinateInfo coordinateInfo,
            string? timestamp = null,
            string? gameTime = null) : base(
                timestamp,
                gameTime)
        {
            CurrentScene = currentScene;
            Coordinate = coordinateInfo;
        }

        public class CoordinateInfo
        {
            public float X;
            public float Y;
            public float Z;
        }
    }
}

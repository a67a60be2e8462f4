
/*
 * Record of time spent in one scene: the scene name and an integer duration whose unit the caller
 * decides, plus timestamp and game time for the base.
 */
namespace TalviNex
{
    public class Log_SceneStay : InGameLogSchema
    {
        public string StayedScene = string.Empty;
        public int Duration = 0;
        public Log_SceneStay(
            string stayedScene,
            int duration,
            string? timestamp = null,
            string? gameTime = null) : base(
                timestamp,
                gameTime)
        {
            StayedScene = stayedScene;
            Duration = duration;
        }
    }
}

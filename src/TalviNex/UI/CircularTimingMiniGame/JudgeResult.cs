namespace TalviNex.UI.CircularTimingMiniGame
{
    /// <summary>
    /// How close to the target the judgement line was when the player pressed.
    /// </summary>
    public enum JudgeResult
    {
        Miss,
        Good,
        Perfect,
    }
}

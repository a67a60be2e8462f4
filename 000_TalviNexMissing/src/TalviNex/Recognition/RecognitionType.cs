namespace TalviNex
{
    /// <summary>
    /// How far a creature's awareness of something has come.
    /// </summary>
    public enum RecognitionType
    {
        None,
        /// <summary>Something is there; the creature has not made it out yet.</summary>
        Noticed,
        /// <summary>The creature knows what it is.</summary>
        Recognized,
    }
}

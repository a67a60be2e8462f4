namespace TalviNex.Time
{
    /// <summary>
    /// A blackboard variable type that the NodeCanvas AOT list names; nothing else in the game uses it.
    /// </summary>
    public struct AbsoluteTime
    {
    }
}

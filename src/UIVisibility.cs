/// <summary>
/// Whether a UI is to be shown or hidden; graphs keep it in blackboard variables (see the NodeCanvas AOT
/// dummies, which name it from the global namespace).
/// </summary>
public enum UIVisibility
{
    Hide,
    Show,
}

using TalviNex;

/// <summary>
/// Checks a spawner's conditions for one attempt: every condition set must hold (none set passes).
/// </summary>
public static class ConditionsChecker
{
    public static bool CheckConditions(ICondition[] conditions, VariableDataForSpawner variableDataForSpawner)
    {
        if (conditions == null)
            return true;

        foreach (var condition in conditions)
        {
            if (condition != null && !condition.CheckCondition(variableDataForSpawner))
                return false;
        }

        return true;
    }
}

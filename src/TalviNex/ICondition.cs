/*
 * A spawn gate that is tested against the spawner's shared runtime counters.
 */
namespace TalviNex
{
    public interface ICondition
    {
        #region Public Methods

        bool CheckCondition(VariableDataForSpawner variableDataForSpawner);

        #endregion
    }
}

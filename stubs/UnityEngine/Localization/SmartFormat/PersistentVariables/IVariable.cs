// Stand-in for UnityEngine.Localization.SmartFormat.PersistentVariables.IVariable and IVariableGroup (Localization SmartFormat), in one file.
using UnityEngine.Localization.SmartFormat.Core.Extensions;

namespace UnityEngine.Localization.SmartFormat.PersistentVariables
{
    public interface IVariable
    {
        object GetSourceValue(ISelectorInfo selector);
    }

    public interface IVariableGroup
    {
        bool TryGetValue(string key, out IVariable value);
    }
}

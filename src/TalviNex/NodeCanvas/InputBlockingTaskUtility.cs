using System.Linq;
using UnityEngine.InputSystem;

namespace TalviNex.NodeCanvas
{
    /// <summary>
    /// Turns the input action references of the blocking tasks into what GameInputManager takes
    /// and into their node labels.
    /// </summary>
    public static class InputBlockingTaskUtility
    {
        public static InputAction[] ToInputActionExceptions(InputActionReference[] references)
        {
            return references?.Where(r => r != null && r.action != null).Select(r => r.action).ToArray();
        }

        /// <summary>
        /// Null when there is no exception.
        /// </summary>
        public static string ToInputActionExceptionStrings(InputActionReference[] references, string separator)
        {
            var names = references?.Where(r => r != null).Select(r => r.name).ToArray();
            return names == null || names.Length == 0 ? null : string.Join(separator, names);
        }
    }
}

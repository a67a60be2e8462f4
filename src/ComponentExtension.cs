using UnityEngine;

public static class ComponentExtension
{
    /// <summary>
    /// Finds a T on the component's object or one of its parents.
    /// </summary>
    public static bool TryGetComponentInParent<T>(this Component component, out T result)
    {
        result = component ? component.GetComponentInParent<T>() : default;
        return result != null && !(result is Object unityObject && !unityObject);
    }
}

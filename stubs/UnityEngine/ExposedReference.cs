// Stand-in for UnityEngine.ExposedReference<T> (Unity engine): a named reference resolved through an IExposedPropertyTable.
namespace UnityEngine
{
    [System.Serializable]
    public struct ExposedReference<T> where T : Object
    {
        public PropertyName exposedName;
        public Object defaultValue;
        public T Resolve(IExposedPropertyTable resolver)
        {
            if (resolver != null)
            {
                var v = resolver.GetReferenceValue(exposedName, out bool valid);
                if (valid) return v as T;
            }
            return defaultValue as T;
        }
    }
}

// Stand-in for ParadoxNotion.ObjectUtils (NodeCanvas): loose equality of boxed values.
namespace ParadoxNotion
{
    public static class ObjectUtils
    {
        public static bool AnyEquals(object a, object b)
        {
            if (a is UnityEngine.Object ua && b is UnityEngine.Object ub) return ua == ub;
            return ReferenceEquals(a, b) || Equals(a, b);
        }
    }
}

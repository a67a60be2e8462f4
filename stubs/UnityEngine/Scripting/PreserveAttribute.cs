// Stand-in for UnityEngine.Scripting.PreserveAttribute (Unity engine): attribute only.
using System;

namespace UnityEngine.Scripting
{
    [AttributeUsage(AttributeTargets.All, Inherited = false)]
    public class PreserveAttribute : Attribute { }
}

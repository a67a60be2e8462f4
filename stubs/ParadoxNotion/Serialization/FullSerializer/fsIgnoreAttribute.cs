// Stand-in for ParadoxNotion.Serialization.FullSerializer (NodeCanvas's serializer): only this marker attribute, so the namespace the game imports exists.
using System;

namespace ParadoxNotion.Serialization.FullSerializer
{
    public sealed class fsIgnoreAttribute : Attribute { }
}

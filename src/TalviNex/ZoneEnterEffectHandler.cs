/*
 * Exposes one shared effect set, loaded from Resources when the class is first used; it is null if
 * no such asset exists.
 */
using UnityEngine;

namespace TalviNex
{
    public static class ZoneEnterEffectHandler
    {
        public static readonly ZoneEnterEffectSet ZoneEnterEffectSet =
            Resources.Load<ZoneEnterEffectSet>("ZoneEnterEffectSet");
    }
}

/*
 * Water-surface modes used by EntityPrefabEffectSetter: Common on exit, Flowers on enter.
 */
using System;

namespace TalviNex.EntityEnvironmentVFX.Effects
{
    [Obsolete]
    public enum WaterSurfaceVFXMode
    {
        Common = 0,
        Flowers = 1,
    }
}

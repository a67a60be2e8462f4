using System.Reflection;
using UnityEngine;
using UnityEngine.Rendering;

public static class VolumeProfileExtension
{
    /// <summary>
    /// Writes into <paramref name="result"/> every override of <paramref name="b"/> interpolated from the same
    /// override of <paramref name="a"/> by <paramref name="ratio"/> (0 gives a, 1 gives b). Overrides missing from
    /// the result are added; one missing from a is taken as it is in b.
    /// </summary>
    public static void Lerp(this VolumeProfile result, VolumeProfile a, VolumeProfile b, float ratio)
    {
        if (!result || !a || !b)
            return;

        ratio = Mathf.Clamp01(ratio);
        foreach (var to in b.components)
        {
            if (!to)
                continue;

            var type = to.GetType();
            if (!a.TryGet(type, out VolumeComponent from))
                from = to;
            if (!result.TryGet(type, out VolumeComponent target))
                target = result.Add(type);

            target.active = ratio < 1f ? from.active || to.active : to.active;
            foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public))
            {
                if (!typeof(VolumeParameter).IsAssignableFrom(field.FieldType))
                    continue;

                var fromParameter = (VolumeParameter)field.GetValue(from);
                var toParameter = (VolumeParameter)field.GetValue(to);
                var targetParameter = (VolumeParameter)field.GetValue(target);
                if (fromParameter == null || toParameter == null || targetParameter == null)
                    continue;

                var valueProperty = field.FieldType.GetProperty("value");
                var fromValue = valueProperty.GetValue(fromParameter);
                var toValue = valueProperty.GetValue(toParameter);
                targetParameter.overrideState = fromParameter.overrideState || toParameter.overrideState;
                field.FieldType.GetMethod("Interp").Invoke(targetParameter, new[] { fromValue, toValue, ratio });
            }
        }

        result.isDirty = true;
    }
}

// Stand-in for MackySoft.Choice weighted selection (MackySoft Choice): IWeightedSelector, WeightedSelector and the ToWeightedSelector/SelectItemWithUnityRandom extensions.
using System;
using System.Collections.Generic;

namespace MackySoft.Choice
{
    /// <summary>
    /// Keeps items weighted above zero; SelectItem multiplies a value clamped to 0..1 by their
    /// total and returns the first item whose running weight sum exceeds it.
    /// </summary>
    public interface IWeightedSelector<T>
    {
        int Count { get; }
        float TotalWeight { get; }
        T SelectItem(float value);
    }

    public class WeightedSelector<T> : IWeightedSelector<T>
    {
        readonly List<T> _items = new List<T>();
        readonly List<float> _weights = new List<float>();

        public int Count => _items.Count;
        public float TotalWeight { get; private set; }

        public WeightedSelector(IEnumerable<T> source, Func<T, float> weightSelector)
        {
            foreach (var item in source)
            {
                float w = weightSelector(item);
                if (!(w > 0)) continue;
                _items.Add(item);
                _weights.Add(w);
                TotalWeight += w;
            }
        }

        public T SelectItem(float value)
        {
            if (_items.Count == 0 || TotalWeight <= 0) return default;
            float r = Math.Clamp(value, 0, 1) * TotalWeight, sum = 0;
            for (int i = 0; i < _items.Count; i++)
            {
                sum += _weights[i];
                if (r < sum) return _items[i];
            }
            return _items[_items.Count - 1];
        }
    }

    public static class WeightedSelectorExtensions
    {
        public static IWeightedSelector<T> ToWeightedSelector<T>(this IEnumerable<T> source, Func<T, float> weightSelector) =>
            new WeightedSelector<T>(source, weightSelector);

        public static T SelectItemWithUnityRandom<T>(this IWeightedSelector<T> selector) => selector.SelectItem(UnityEngine.Random.value);
    }
}

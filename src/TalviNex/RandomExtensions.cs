using System.Collections.Generic;
using UnityEngine;

namespace TalviNex
{
    /// <summary>
    /// Random numbers beyond UnityEngine.Random: normal (Gaussian) samples kept within a range, points on the unit
    /// circle, a random element of a list.
    /// </summary>
    public static class RandomExtensions
    {
        private const int MAX_GAUSSIAN_ATTEMPTS = 100;

        /// <summary>
        /// A standard normal sample (Box-Muller).
        /// </summary>
        public static float GetRandomGaussianNumber()
        {
            float u1 = 1f - Random.value;
            float u2 = Random.value;
            return Mathf.Sqrt(-2f * Mathf.Log(u1)) * Mathf.Sin(2f * Mathf.PI * u2);
        }

        /// <summary>
        /// A normal sample with the given mean and deviation, drawn again until it falls within [min, max];
        /// null (with a warning) when no draw fell within it.
        /// </summary>
        public static float? GetRandomGaussianNumberInRange(float mean, float standardDeviation, float min, float max)
        {
            if (min > max)
                (min, max) = (max, min);

            for (int i = 0; i < MAX_GAUSSIAN_ATTEMPTS; i++)
            {
                float value = mean + GetRandomGaussianNumber() * standardDeviation;
                if (value >= min && value <= max)
                    return value;
            }

            Debug.LogWarning($"[{nameof(RandomExtensions)}] 평균 {mean}, 표준편차 {standardDeviation}로 [{min}, {max}] 범위의 값을 얻지 못했습니다.");
            return null;
        }

        /// <summary>
        /// One element picked uniformly; the list must not be empty.
        /// </summary>
        public static T RandomElement<T>(this IList<T> list) => list[Random.Range(0, list.Count)];

        public static Vector2 GetPointOnUnitCircle()
        {
            float angle = Random.Range(0f, 2f * Mathf.PI);
            return new Vector2(Mathf.Cos(angle), Mathf.Sin(angle));
        }
    }
}

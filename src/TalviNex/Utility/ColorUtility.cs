using System.Security.Cryptography;
using System.Text;
using UnityEngine;

namespace TalviNex.Utility
{
    public static class ColorUtility
    {
        public static Color GenerateColorFromText(string text)
        {
            // 문자열을 바이트 배열로 변환 
            var textBytes = Encoding.UTF8.GetBytes(text);

            // SHA256 해시 알고리즘 생성 및 해시 값 계산
            using var sha256 = SHA256.Create();
            var hashBytes = sha256.ComputeHash(textBytes);

            // 해시 값에서 RGB 값을 추출하여 색상 생성
            var red = hashBytes[0] / 255.0f;
            var green = hashBytes[1] / 255.0f;
            var blue = hashBytes[2] / 255.0f;

            return new Color(red, green, blue);
        }

        public static Color GetTextColorFromColor(Color color)
        {
            // url: https://stackoverflow.com/questions/3942878/how-to-decide-font-color-in-white-or-black-depending-on-background-color
            // Counting the perceptive luminance - human eye favors green color... 
            // ReSharper disable once InvertIf
            if (0.299f * color.r + 0.587f * color.g + 0.114f * color.b > 0.5f)
            {
                return Color.black;
            }

            return Color.white;
        }
    }
}

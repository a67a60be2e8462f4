using System;
using System.Text;

namespace TalviNex
{
    /// <summary>
    /// Encodes a log line as Base64 of its UTF-8 bytes, the form the log files keep.
    /// </summary>
    public static class Base64Encoder
    {
        public static string Encode(string text) => Convert.ToBase64String(Encoding.UTF8.GetBytes(text ?? string.Empty));
    }
}

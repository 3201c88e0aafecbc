using System;
using System.Windows.Media;

namespace Galbenia.BaseOcx.Common
{
    /// <summary>
    /// Conversions for values that cross to the host: bytes as Base64 text, colours as integers.
    /// </summary>
    internal static class ConvertUtils
    {
        /// <summary>
        /// Base64 text back to bytes; an empty text gives no bytes.
        /// </summary>
        public static Byte[] StringToBytes(String base64)
        {
            if (String.IsNullOrEmpty(base64))
                return new Byte[0];
            return Convert.FromBase64String(base64);
        }

        /// <summary>
        /// A colour as the host's 0xAARRGGBB integer.
        /// </summary>
        public static Int32 ColorToInt(Color color)
        {
            return (color.A << 24) | (color.R << 16) | (color.G << 8) | color.B;
        }
    }
}

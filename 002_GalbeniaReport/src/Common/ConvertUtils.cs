/*
 * Helpers for report values: Base64 text to bytes and back, culture-dependent parsing of any
 * object's text as a number or a date, and loading a background image from Base64 bytes with
 * optional grayscale conversion.
 */
using System;
using System.IO;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace Galbenia.Report.Common
{
    /// <summary>
    /// 转换：二进制数据与Base64文本、文本与数字或日期、图像转灰度
    /// </summary>
    internal static class ConvertUtils
    {
        /// <summary>
        /// Base64文本转为二进制数据；空文本为空数组
        /// </summary>
        internal static byte[] StringToBytes(string base64)
        {
            // Null and empty text both give an empty array. Text that is not valid Base64 throws
            // FormatException at the decode.
            if (string.IsNullOrEmpty(base64))
                return new byte[0];
            return Convert.FromBase64String(base64);
        }

        /// <summary>
        /// 二进制数据转为Base64文本；空数据为空文本
        /// </summary>
        internal static string BytesToString(byte[] bytes)
        {
            if (bytes == null)
                return string.Empty;
            return Convert.ToBase64String(bytes);
        }

        /// <summary>
        /// 值的文本能否按当前区域设置读作数字
        /// </summary>
        internal static bool TryConvertToDecimal(object value, out decimal d)
        {
            d = 0;
            if (value == null)
                return false;
            // decimal.TryParse uses the current culture and allows group separators, so "1,5"
            // reads as 1.5 where the comma is the decimal mark but as 15 under en-US. On failure d
            // is 0.
            return decimal.TryParse(value.ToString(), out d);
        }

        /// <summary>
        /// 值的文本能否按当前区域设置读作日期
        /// </summary>
        internal static bool TryConvertToDate(object value, out DateTime date)
        {
            date = DateTime.MinValue;
            if (value == null)
                return false;
            return DateTime.TryParse(value.ToString(), out date);
        }

        /// <summary>
        /// 图像的灰度版本
        /// </summary>
        internal static BitmapSource GetGrayBitmapSouce(BitmapSource source)
        {
            return new FormatConvertedBitmap(source, PixelFormats.Gray8, null, 0);
        }

        /// <summary>
        /// 由Base64文本给出的背景图像，isConvertToGray 为 true 时转为灰度
        /// </summary>
        internal static ImageSource GetBackgroundSource(string base64, bool isConvertToGray)
        {
            BitmapImage image = new BitmapImage();
            image.BeginInit();
            // With OnLoad the whole stream is decoded during EndInit, so the image no longer needs
            // the MemoryStream, and undecodable data fails at EndInit rather than later.
            image.CacheOption = BitmapCacheOption.OnLoad;
            image.StreamSource = new MemoryStream(StringToBytes(base64));
            image.EndInit();
            if (isConvertToGray)
                return GetGrayBitmapSouce(image);
            return image;
        }
    }
}

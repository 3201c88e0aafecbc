using ICSharpCode.SharpZipLib.Checksum;

namespace Galbenia.Common
{
    /// <summary>
    ///     CRC-32 校验值（与 zip 相同的算法），用于上传时让服务器核对收到的数据。
    /// </summary>
    public static class CRC32
    {
        /// <summary>
        ///     整个 buffer 的 CRC-32 值。
        /// </summary>
        public static long GetCRC32(byte[] buffer)
        {
            var crc = new Crc32();
            crc.Update(buffer);
            return crc.Value;
        }
    }
}

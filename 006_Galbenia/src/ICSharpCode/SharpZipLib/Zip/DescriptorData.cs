namespace ICSharpCode.SharpZipLib.Zip
{
    /// <summary>
    /// Holds data pertinent to a data descriptor.
    /// </summary>
    public class DescriptorData
    {
        long size;
        long compressedSize;
        long crc;

        /// <summary>
        /// Get /set the compressed size of data.
        /// </summary>
        public long CompressedSize
        {
            get { return compressedSize; }
            set { compressedSize = value; }
        }

        /// <summary>
        /// Get /set the uncompressed size of data
        /// </summary>
        public long Size
        {
            get { return size; }
            set { size = value; }
        }

        /// <summary>
        /// Get /set the crc value.
        /// </summary>
        public long Crc
        {
            get { return crc; }
            // Only the low 32 bits are kept, since a CRC-32 fits in 32 bits. For example, -1 is
            // stored as 0xFFFFFFFF (4294967295).
            set { crc = (value & 0xffffffff); }
        }
    }
}

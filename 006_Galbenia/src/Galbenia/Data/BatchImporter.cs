/*
 * Loads a binary table dump into a database table and replaces the table's current rows. Import
 * checks a three-byte tag and a version byte, then reads the column list to build a fixed "insert
 * into table (cols)" prefix. Inside one transaction it deletes every existing row and runs one
 * insert per row. Read decodes each typed value and SqlHelper.FormatValue turns it into SQL text.
 * Progress goes to the optional progressor in steps of 1000 rows; ImportRows sets progressMax and
 * Import reports it as the final value.
 */
namespace Galbenia.Data
{
    using System;
    using System.IO;
    using System.Text;
    using Galbenia.Common;

    internal class BatchImporter
    {
        /// <summary>
        /// The first three bytes of the stream must equal these tags in this order, or CheckHeader
        /// throws.
        /// </summary>
        private const byte cTag0 = (byte)'C';

        private const byte cTag1 = (byte)'P';

        private const byte cTag2 = (byte)'T';

        private const int cGuidByteLength = 16;

        /// <summary>
        /// Each value in the stream is preceded by one of these type codes, and Read switches on
        /// the code to decide how many bytes follow and how to decode them.
        /// </summary>
        private static class DbDataType
        {
            public const byte DBNull = 0;

            public const byte Null = 1;

            public const byte String = 2;

            public const byte Int = 3;
            
            public const byte Decimal = 4;

            public const byte Long = 5;
            
            public const byte ULong = 6;

            public const byte Bool = 7;

            public const byte Byte = 8;

            public const byte ByteArray = 9;

            public const byte DateTime = 10;

            public const byte UInt = 11;

            public const byte Char = 12;

            public const byte CharArray = 13;

            public const byte Double = 14;

            public const byte Float = 15;
            
            public const byte SByte = 16;

            public const byte Short = 17;

            public const byte UShort = 18;

            public const byte Guid = 19;

            public const byte Object = 100;
        }

        private ClientDb db;

        private IProgressor progressor;

        /// <summary>
        /// Upper bound of the progress range. ImportRows sets it from the row count, and Import
        /// reports it as the last value after commit.
        /// </summary>
        private double progressMax;

        public BatchImporter(ClientDb db, IProgressor progressor)
        {
            this.db = db;
            this.progressor = progressor;
        }

        /// <summary>
        /// Returns the row count stored in the stream. Disposing the BinaryReader at the end also
        /// closes the stream that was passed in.
        /// </summary>
        public int Import(string tableName, Stream stream)
        {
            SetProgress(0);

            using (var br = new BinaryReader(stream))
            {
                CheckHeader(br);

                var fieldNames = new StringBuilder();
                int columnCount = ReadColumns(br, fieldNames);
                string sql0 = string.Format("insert into {0} ({1})", tableName, fieldNames.ToString());

                // The delete and all inserts share one transaction, so any failure (a bad type
                // code, a truncated stream or a failed statement) rolls everything back and the
                // table keeps its earlier rows; the exception is rethrown unchanged.
                db.BeginTransaction();
                try
                {
                    db.ExecuteNonQuerySQL("delete from " + tableName);
                    int rowCount = ImportRows(br, columnCount, sql0);
                    db.CommitTransaction();
                    SetProgress(this.progressMax);

                    return rowCount;
                }
                catch (Exception)
                {
                    db.RollbackTransaction();
                    throw;
                }
            }
        }

        /// <summary>
        /// Does nothing when no progressor was given; otherwise each update is followed by a call
        /// to db.ProcessMessages.
        /// </summary>
        private void SetProgress(double value)
        {
            if (this.progressor != null)
            {
                this.progressor.Value = value;
                db.ProcessMessages();
            }
        }

        private int ImportRows(BinaryReader br, int columnCount, string sql0)
        {
            int rowCount = br.ReadInt32();
            // Worked example: 2500 rows give progressMax = ceil(2.5) + 1 = 4, progress reports 0,
            // 1 and 2 at rows 0, 1000 and 2000, and Import sets 4 after commit. With 0 rows the
            // loop is skipped and progressMax is 1.
            this.progressMax = Math.Ceiling(rowCount / 1000.0) + 1;
            if (this.progressor != null)
            {
                this.progressor.Minimum = 0;
                this.progressor.Maximum = this.progressMax;
            }

            // Starts at -1 so that the first increment, at row 0, reports 0.
            double progress = -1;
            for (int i = 0; i < rowCount; i++)
            {
                if (i % 1000 == 0)
                {
                    progress++;
                    SetProgress(progress);
                }
                var values = new StringBuilder();
                // Values are joined by position, so the stream must hold them in the same column
                // order as the header.
                for (int j = 0; j < columnCount; j++)
                {
                    object value = Read(br);
                    string formatedValue = SqlHelper.FormatValue(value);
                    if (j > 0) { values.Append(','); }
                    values.Append(formatedValue);
                }

                string sql = string.Format("{0} values({1})", sql0, values.ToString());
                // Each row is sent as its own statement.
                db.ExecuteNonQuerySQL(sql);
            }

            return rowCount;
        }

        /// <summary>
        /// Reads a one-byte type code and then the payload for that type. Numbers use
        /// BinaryReader's little-endian layout and strings its length-prefixed form. DBNull and
        /// Null both become "null" once formatted.
        /// </summary>
        private static object Read(BinaryReader br)
        {
            byte type = br.ReadByte();
            int len;
            switch (type)
            {
                case DbDataType.DBNull:
                    return DBNull.Value;
                case DbDataType.Null:
                    return null;
                case DbDataType.String:
                    return br.ReadString();
                case DbDataType.Int:
                    return br.ReadInt32();
                case DbDataType.Decimal:
                    return ReadDecimal(br);
                case DbDataType.Long:
                    return br.ReadInt64();
                case DbDataType.ULong:
                    return br.ReadUInt64();
                case DbDataType.Bool:
                    return br.ReadBoolean();
                case DbDataType.Byte:
                    return br.ReadByte();
                case DbDataType.ByteArray:
                    // Byte and char arrays carry an Int32 count before their contents.
                    len = br.ReadInt32();
                    return br.ReadBytes(len);
                case DbDataType.DateTime:
                    // The Int64 is taken as DateTime ticks.
                    return new DateTime(br.ReadInt64());
                case DbDataType.UInt:
                    return br.ReadUInt32();
                case DbDataType.Char:
                    return br.ReadChar();
                case DbDataType.CharArray:
                    len = br.ReadInt32();
                    return br.ReadChars(len);
                case DbDataType.Double:
                    return br.ReadDouble();
                case DbDataType.Float:
                    return br.ReadSingle();
                case DbDataType.SByte:
                    return br.ReadSByte();
                case DbDataType.Short:
                    return br.ReadInt16();
                case DbDataType.UShort:
                    return br.ReadUInt16();
                case DbDataType.Guid:
                    var guidBytes = br.ReadBytes(cGuidByteLength);
                    return new Guid(guidBytes);
                default:
                    // Any code not listed here, including 100 as declared for Object, stops the
                    // import with this exception.
                    throw new InvalidOperationException("未知的数据类型 " + type);
            }
        }

        /// <summary>
        /// Reads 16 bytes as four little-endian Int32 values: lo, mid and hi of the 96-bit integer,
        /// then flags. The sign comes from the top bit of flags and the scale from the bits
        /// starting at bit 16 below it. For example, flags 0x80020000 with lo 12345 gives -123.45.
        /// </summary>
        private static decimal ReadDecimal(BinaryReader br)
        {
            const int cByteLength = 16;
            byte[] bytes = br.ReadBytes(cByteLength);

            // .Net 的 decimal 为 96 位整数 + 精度。
            // Microsoft SQL Server 的 decimal 为：高 8 位为精度，低 88 位为整数，精度的计算为 10 的幂。详参：http://msdn.microsoft.com/en-us/library/bb677335.aspx
            var lo = bytes[0] | (bytes[1] << 8) | (bytes[2] << 16) | (bytes[3] << 24);  // decimal 的 Lo 成员。
            var mid = bytes[4] | (bytes[5] << 8) | (bytes[6] << 16) | (bytes[7] << 24); // decimal 的 Mid 成员。
            var hi = bytes[8] | (bytes[9] << 8) | (bytes[10] << 16) | (bytes[11] << 24); // decimal 的 Hi 成员。
            var flags = bytes[12] | (bytes[13] << 8) | (bytes[14] << 16) | (bytes[15] << 24); // .Net 的 decimal 的构造参数 flags。
            bool isNegative = (flags & int.MinValue) != 0; // 符号。
            byte scale = (byte)((flags & int.MaxValue) >> 16); // 精度。
            return new decimal(lo, mid, hi, isNegative, scale);
        }

        /// <summary>
        /// Appends the names to fieldNames, separated by commas, and returns the column count read
        /// from the stream; a count of 0 leaves the list empty.
        /// </summary>
        private static int ReadColumns(BinaryReader br, StringBuilder fieldNames)
        {
            int columnCount = br.ReadInt32();
            for (int i = 0; i < columnCount; i++)
            {
                string fieldName = ReadColumn(br);
                if (i > 0) { fieldNames.Append(','); }
                fieldNames.Append(fieldName);
            }

            return columnCount;
        }

        /// <summary>
        /// Returns only the field name, and leaves the stream at the start of the next column.
        /// </summary>
        private static string ReadColumn(BinaryReader br)
        {
            string fieldName = br.ReadString(); // 字段名称。
            int len = br.ReadInt32(); // 长度。
            byte dbType = br.ReadByte(); // 类型。

            return fieldName;
        }

        private static void CheckHeader(BinaryReader br)
        {
            // 文件标识。
            var bytes = br.ReadBytes(3);
            if (bytes[0] != cTag0 || bytes[1] != cTag1 || bytes[2] != cTag2)
            {
                throw new InvalidOperationException(string.Format("错误的文件标识 {0}{1}{2}", (char)bytes[0], (char)bytes[1], (char)bytes[2]));
            }

            // 版本号。
            byte ver = br.ReadByte();
            // Only version 1 is accepted.
            if (ver != 1)
            {
                throw new InvalidOperationException("不支持版本号 " + ver);
            }
        }
    }
}

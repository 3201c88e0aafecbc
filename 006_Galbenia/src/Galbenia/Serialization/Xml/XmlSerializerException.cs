/*
 * Carries a serialization error together with the line, column and file it applies to, and appends
 * them to Message. Location comes from an inner XmlException when the reader raised the error.
 * Otherwise it comes from the stored fields, which are set by the constructor or later through the
 * internal setters, as XmlSerializer.Deserialize does while they are still zero or empty.
 */
using System;
using System.Xml;

namespace Galbenia.Serialization.Xml
{
    /// <summary>
    /// XmlSerialize时引起的异常
    /// </summary>
    public class XmlSerializerException : Exception
    {
        /// <summary>
        /// Zero means no line is known, and then FormatLineInfo adds no location.
        /// </summary>
        private int lineNumber;

        private int linePosition;

        private string filename;

        /// <summary>
        /// 初始化XmlSerializerException的新实例
        /// </summary>
        /// <param name="message">异常消息</param>
        internal XmlSerializerException(string message) : base(message)
        { }

        /// <summary>
        /// 初始化XmlSerializerException的新实例
        /// </summary>
        /// <param name="message">异常消息</param>
        /// <param name="lineNumber">行号</param>
        /// <param name="linePosition">列号</param>
        /// <param name="filename">出错的文件名</param>
        internal XmlSerializerException(string message, int lineNumber, int linePosition, string filename) : base(message)
        {
            this.lineNumber = lineNumber;
            this.linePosition = linePosition;
            this.filename = filename;
        }

        /// <summary>
        /// 初始化XmlSerializerException的新实例
        /// </summary>
        /// <param name="innerException">内部异常</param>
        internal XmlSerializerException(Exception innerException) : base(innerException.Message, innerException)
        {
        }

        /// <summary>
        /// 初始化XmlSerializerException的新实例
        /// </summary>
        /// <param name="message">出错信息</param>
        /// <param name="innerException">内部异常</param>
        internal XmlSerializerException(string message, Exception innerException) : base(message, innerException)
        {
        }

        /// <summary>
        /// 当前异常的消息
        /// </summary>
        public override string Message
        {
            get
            {
                // 使用来自XmlReader的异常行号列号
                XmlException xmlEx = InnerException as XmlException;
                if (xmlEx != null)
                {
                    // A reader error carries its own position and SourceUri, and these replace the
                    // stored fields.
                    return base.Message + FormatLineInfo(xmlEx.LineNumber, xmlEx.LinePosition, xmlEx.SourceUri);
                }
                else
                {
                    return base.Message + FormatLineInfo(lineNumber, linePosition, filename);
                }
            }
        }

        /// <summary>
        /// 格式化行列文件信息
        /// </summary>
        /// <param name="lineNumber">行号</param>
        /// <param name="linePosition">位置</param>
        /// <param name="filename">文件名</param>
        /// <returns>"，在行 lineNumber，位置 linePosition,filename"</returns>
        private static string FormatLineInfo(int lineNumber, int linePosition, string filename)
        {
            if (lineNumber > 0)
            {
                string strMsg = string.Format("，在行 {0}，位置 {1}", lineNumber, linePosition);
                if (!string.IsNullOrEmpty(filename))
                {
                    strMsg = string.Format("{0}, 文件“{1}”", strMsg, filename);
                }
                return strMsg;
            }

            return null;
        }

        /// <summary>
        /// 获取行号
        /// </summary>
        public int LineNumber
        {
            get { return lineNumber; }
            // The internal setter lets the serializer attach the location after the exception has
            // been created.
            internal set { lineNumber = value; }
        }

        /// <summary>
        /// 获取行位置
        /// </summary>
        public int LinePosition
        {
            get { return linePosition; }
            internal set { linePosition = value; }
        }

        /// <summary>
        /// 获取或设置待序列化/反序列化文件的文件名 用于显示
        /// </summary>
        public string Filename
        {
            get { return filename; }

            internal set { filename = value; }
        }
    }
}

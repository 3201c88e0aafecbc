/*
 * Plain data holder for one printer. PrinterOperate sets only PrinterIndex and PrinterType, so
 * status and position stay null and the copy count stays 0 until they are set.
 */
namespace Galbenia.Report.Kernel
{
    /// <summary>
    /// 打印机的信息：状态和端口在第一次选中时向打印服务查询后保存
    /// </summary>
    public class PrinterInfo
    {
        /// <summary>
        /// Position of the printer's name in the service's semicolon-separated list, counting from
        /// 0.
        /// </summary>
        private int printerIndex;
        private string printerType;
        private string printerStatus;
        private string printerPosition;
        private int printCopys;

        /// <summary>
        /// 打印机在打印服务中的索引
        /// </summary>
        public int PrinterIndex
        {
            get { return printerIndex; }
            set { printerIndex = value; }
        }

        /// <summary>
        /// 打印机类型(名称)
        /// </summary>
        public string PrinterType
        {
            get { return printerType; }
            set { printerType = value; }
        }

        /// <summary>
        /// 打印机状态
        /// </summary>
        public string PrinterStatus
        {
            get { return printerStatus; }
            set { printerStatus = value; }
        }

        /// <summary>
        /// 打印机位置(端口)
        /// </summary>
        public string PrinterPosition
        {
            get { return printerPosition; }
            set { printerPosition = value; }
        }

        /// <summary>
        /// 打印份数
        /// </summary>
        public int PrintCopys
        {
            get { return printCopys; }
            set { printCopys = value; }
        }
    }
}

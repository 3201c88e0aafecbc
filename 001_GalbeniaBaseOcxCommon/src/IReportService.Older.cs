namespace Galbenia.BaseOcx.Common
{
    using System.Windows;
    using System.Windows.Media;

    /// <summary>
    /// Members that take printerIndex apply to that one printer, while SetTextAlign and
    /// SetIsTransparence take no index, so their setting is not chosen per printer.
    /// </summary>
    public interface IReportService
    {
        void Log(string message);

        /// <summary>
        /// Binary data moves here as raw bytes, while SetRowBytes takes the same kind of content as
        /// a base64 string.
        /// </summary>
        byte[] LoadBinaryFile(string fileName);

        //上传数据块到一个文件。
        void SaveBinaryFile(string fileName, byte[] data);

        ///<summary>
        /// 返回屏幕分分辨率。
        /// </summary>
        /// <param name="productKey">用于区分对应用户的读取方式和用户设置值，
        /// 主要用于企业自己做的登录时把打印分辨率上传到服务器并保存在本地的情况，每个用户都有自己分辨率的设置值。
        /// （开发版中的productKey参数为空字符串："", 正式版OEM为 "OEM"）</param>
        int GetScreenDpi(string productKey);

        /// <summary>
        /// Resolution is reported per axis because it can differ between the X and Y axes. Convert
        /// each axis with its own value, e.g. 210 mm at 600 dpi is 210 / 25.4 * 600 ≈ 4961.
        /// </summary>
        int GetPrinterDpiX(int printerIndex);
        int GetPrinterDpiY(int printerIndex);

        void MoveTo(int printerIndex, int x, int y);
        void LineTo(int printerIndex, int x, int y);

        //设置画线时的线宽、线型样式(0：实线； 1：虚线； 2：点线； 3：点虚线)、线颜色）
        void SetLineStyle(int printerIndex, int width, int lineKind, Color lineColor);

        //设置字体的字形（加粗、倾斜和下划线）
        void SetFontStyle(int printerIndex, bool bold, bool italic, bool underline);

        //测量文本占用的高度
        int MeasureTextHeight(int printerIndex, string s, int width, bool textWrapping);

        /// <summary>
        /// Unlike MeasureTextHeight, this takes no width or wrapping flag, so it measures the
        /// string as a single line.
        /// </summary>
        int MeasureTextWidth(int printerIndex, string s);

        //绘制文本
        void DrawText(int printerIndex, string text, int x, int y, int width, int height, bool textWrapping);

        //设置绘制文本时的字体类型（字体名称、大小和颜色）
        void SetTextStyle(int printerIndex, string fontName, double fontSize, Color textColor);

        //设置文本在绘制时在水平和垂直方向上的对齐方式。
        void SetTextAlign(int textHAlign, int textVAlign);

        //绘制矩形的颜色填充
        void FillRect(int printerIndex, Color color, Rect rect);

        /// <summary>
        /// The begin and end calls for pages and documents come in matched pairs that each take a
        /// printerIndex, so every pair must name the same printer.
        /// </summary>
        void BeginPage(int printerIndex);

        void EndPage(int printerIndex);

        void BeginDoc(int printerIndex);

        void EndDoc(int printerIndex);

        //返回用户选择要打开的文件
        string GetOpenFileName(string filter);

        //返回用户选择保存的文件
        string GetSaveFileName(string filter, string defaultExt);

        //返回用户选择保存的文件(两个参数都是返回当前设定的文件名，只是增加了一个参数支持用户自己可以指定一个文件名)
        string GetSaveFileName(string defaultFilename, string filter, string defaultExt);

        //存写文本数据到一个文件。
        void SaveTextFile(string filename, string content);

        //移动文本文件（类似与改名）
        void MoveTextFile(string existingFileName, string newFileName);

        //读取一个文件内容
        string LoadTextFile(string filename);

        //删除一文本文件
        //如果删除成功返回true ,否则返回false
        bool DeleteTextFile(string filename);

        //获取可用的打印机列表
        string[] GetPrinters();

        //获取可用的字体列表
        string[] GetFontNames();

        //获取指定打印机可用的纸张类型清单
        string[] GetPrinterPapers(int printerIndex);

        //获取指定打印机上由paperIndex指定的纸张的尺寸大小
        Size GetPrinterPaperSize(int printerIndex, int paperIndex);

        //设置指定打印机的纸张的类型
        void SetPrinterPaper(int printerIndex, int paperIndex);

        //设置指定打印机的纸张的摆放方向
        void SetPrinterPaperOrientation(int printerIndex, int paperOrientation);

        ///<summary>
        ///设置指定打印机的纸张的尺寸大小
        ///</summary>
        ///<param name="width">宽度（单位全都是是毫米）</param>
        ///<param name="height">高度</param>
        void SetPrinterPaperSize(int printerIndex, double width, double height);

        ///<summary>
        /// 保存DataSet到本地临时文件
        ///</summary>
        void SaveDatasetToFile();

        Point GetPrinterPhysicalOffset(int printerIndex);

        /// <summary>
        /// Returns a single string rather than the string[] used by GetPrinters and
        /// GetPrinterPapers.
        /// </summary>
        string GetPrinterBinNames(int printerIndex);

        #region //	在窗口内打开某一个Excel文件
        ///<summary>
        /// 在窗口内打开某一个Excel文件
        /// 此函数只在文件名参数存在且是本机中的Excel文档时有效。
        /// （只在Windows系统下有效）
        ///</summary>
        ///<param name="filename">Excel文件路径</param>
        void OpenExcelFile(string filename);

        #endregion

        ///<summary>
        /// 清除DataSet数据(一次清空整个DataSet数据）
        ///</summary>
        ///<param name="reserved">内部预留参数</param>
        void ClearDataSet(int reserved);

        ///<summary>
        /// 添加DataSet表（一次插入多条数据时可以只使用一次这个接口）
        ///</summary>
        ///<param name="tableName">数据集的名称(可任意指定，也可以为空）</param>
        ///<returns>返回新插入后的索引号</returns>
        int AddDataTable(string tableName);

        ///<summary>
        /// 添加列（一次插入多个列
        ///</summary>
        ///<param name="tableIndex">AddDataTable接口返回的表的索引号</param>
        ///<param name="columnName">列的名称</param>
        ///<param name="dataType">列的数据类型
        /// 0:GY_COLUMN_TYPE_INT; 1:GY_COLUMN_TYPE_REAL; 2:GY_COLUMN_TYPE_STR;
        /// 3:GY_COLUMN_TYPE_TIME; 4:GY_COLUMN_TYPE_BINARY </param>
        ///<returns>返回新插入后的索引号</returns>
        int AddDataColumn(int tableIndex, string columnName, int dataType);

        ///<summary>
        /// 添加数据行
        ///</summary>
        ///<param name="tableIndex">AddDataTable接口返回的表的索引号</param>
        ///<returns>返回新插入后的索引号</returns>
        int AddDataRow(int tableIndex);

        ///<summary>
        /// 指定行列处的字符串值（列的数据类型为字符和数字时使用此接口）
        ///</summary>
        void SetRowStr(int tableIndex, int rowIndex, int columnIndex, string value);

        ///<summary>
        /// 为BITMAP类型的列赋值 
        ///</summary>
        void SetRowBytes(int tableIndex, int rowIndex, int columnIndex, string base64);

        string GetVersionInfo();

        ///<summary>
        /// 获取指定打印机的端口号
        ///</summary>
        string GetPrinterPortName(int printerIndex);

        ///<summary>
        /// 获取指定打印机的当前工作状态
        ///</summary>
        string GetPrinterStatus(int printerIndex);

        ///<summary>
        /// 获取指定打印机的驱动名称
        ///</summary>
        string GetPrinterDriverName(int printerIndex);

        ///<summary>
        /// 获取指定打印机的说明
        ///</summary>
        string GetPrinterDesc(int printerIndex);

        ///<summary>
        /// 弹出指定打印机的打印设置对话框
        ///</summary>
        bool ShowPrinterPropertyDlg(int printerIndex);

        ///<summary>
        /// 设置图片是否透明色处理
        ///</summary>
        void SetIsTransparence(bool isTransparence);

        ///<summary>
        /// 复制纯文本到系统剪切板
        ///</summary>
        void CopyTextToClipboard(string text);
    }
}

using System.Windows.Browser;
using Galbenia.Common;

namespace Galbenia.Windows.Controls
{
    /// <summary>
    /// 老打印控件 CPrint 的写数据对象（ReportV10 用它设计和执行模板）。
    /// </summary>
    internal static class CPrintWriteData
    {
        /// <summary>
        /// The control's class id is named nowhere in this code base, and no stand-in plays the
        /// control, so this is a placeholder: the page gets an object element whose Version reads
        /// null, and the report action takes the control as not installed.
        /// </summary>
        private const string ClassId = "<CPRINT_WRITEDATA_CLSID>";

        /// <summary>
        /// 在页面中创建控件，返回它的脚本对象；控件没有安装时其属性为 null。
        /// </summary>
        public static ScriptObject CreateOcx()
        {
            return BrowserUtils.CreateOcx(ClassId);
        }
    }
}

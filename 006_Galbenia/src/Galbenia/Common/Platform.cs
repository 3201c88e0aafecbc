using System.Reflection;

namespace Galbenia.Common
{
    /// <summary>
    ///     平台各部分的程序集，由各部分的类在静态构造时登记。
    /// </summary>
    public static class Platform
    {
        /// <summary>
        ///     基础控件（Galbenia.Windows.Controls.Control）所在的程序集。
        /// </summary>
        public static Assembly ControlsAssembly { get; set; }

        /// <summary>
        ///     XW 表格控件所在的程序集。
        /// </summary>
        public static Assembly XiWaAssembly { get; set; }
    }
}

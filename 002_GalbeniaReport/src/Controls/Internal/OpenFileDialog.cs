using System;
using Galbenia.Report.Kernel;

namespace Galbenia.Report.Controls.Internal
{
    class OpenFileDialog
    {
        private String fullName;
        /// <summary>
        /// 打开文件的全名
        /// </summary>
        public String FullName { get { return fullName; } }
        /// <summary>
        /// Empty or null until ShowDialog has returned a chosen path.
        /// </summary>
        public String FileName { get { return System.IO.Path.GetFileName(fullName); } }

        internal bool? ShowDialog()
        {
            fullName = ReportService.Instance.GetOpenFileName(Filter);
            // A null or empty path from the service means the user cancelled, reported as false.
            return string.IsNullOrEmpty(fullName) ? false : true;
        }

        internal String Filter { get; set; }    //文件类型过滤器
    }
}

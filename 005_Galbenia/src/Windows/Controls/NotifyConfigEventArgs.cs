using System;

namespace Galbenia.Windows.Controls
{
    /// <summary>
    /// 自定义列（XWDynamicColumn 的子列）新增、编辑或删除时的通知参数。
    /// 接管通知的处理者在完成自己的设定后调用 NotifyConfig 回调，让表格完成该操作。
    /// </summary>
    public class NotifyConfigEventArgs : EventArgs
    {
        /// <summary>
        /// 完成该操作的回调
        /// </summary>
        public NotifyConfig NotifyConfig { get; set; }

        /// <summary>
        /// 列的字段名
        /// </summary>
        public string DataField { get; set; }

        /// <summary>
        /// 列的标题
        /// </summary>
        public string Caption { get; set; }

        /// <summary>
        /// 操作的列
        /// </summary>
        public Column Column { get; set; }

        /// <summary>
        /// 操作方式：0 重新添加，1 编辑，2 删除
        /// </summary>
        public int HandleWay { get; set; }

        /// <summary>
        /// 列所在的表格
        /// </summary>
        public XWGrid XWGrid { get; set; }
    }
}

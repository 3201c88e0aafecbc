using System;

namespace Galbenia.Windows.Controls.IxveRix.UI
{
    /// <summary>
    /// 选择基本信息分组、合并层次的窗体：结果在按确定之后读取
    /// </summary>
    public partial class BaseInfoLayerForm
    {
        public BaseInfoLayerForm()
        {
            // 先于打开者的 Ok 处理登记，打开者读取时已是 true
            this.Ok += (sender, e) => this.DialogResult = true;
        }

        /// <summary>
        /// 按确定关闭时为 true，否则为 null
        /// </summary>
        public bool? DialogResult { get; private set; }

        /// <summary>
        /// 选中的层次；没有选中时为 0
        /// </summary>
        public int Layer
        {
            get { return Convert.ToInt32(this.level.Value); }
        }

        /// <summary>
        /// 分组、合并后的数据从第一页重新显示，不停留在当前页
        /// </summary>
        public bool RefreshPage
        {
            get { return false; }
        }
    }
}

using Galbenia.Windows.Controls;

namespace Galbenia.Report.UI
{
    /// <summary>
    /// 标志窗体
    /// </summary>
    public partial class Logo : Form
    {
        /// <summary>
        /// 初始化Logo类的新实例
        /// </summary>
        public Logo()
        {
            // Everything shown on this form is declared in its XAML.
            InitializeComponent();
        }
    }
}

namespace Galbenia.Windows.Controls {
    /// <summary>
    /// MDI 页面的显示方式
    /// </summary>
    public class MDIVisualState {
        public MDITarget Target { get; set; }
    }
}

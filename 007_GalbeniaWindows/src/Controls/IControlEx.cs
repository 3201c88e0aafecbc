namespace Galbenia.Windows.Controls {
    /// <summary>
    /// 能查找所在窗体的控件
    /// </summary>
    public interface IControlEx {
        Form FindForm();
    }
}

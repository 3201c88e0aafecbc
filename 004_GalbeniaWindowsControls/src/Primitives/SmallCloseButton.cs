
/*
 * A tab-header close button with its own default style, kept out of keyboard Tab navigation.
 */
namespace Galbenia.Windows.Controls.Primitives
{
    /// <summary>
    /// 选项卡头上的小关闭按钮
    /// </summary>
    public class SmallCloseButton : System.Windows.Controls.Button
    {
        public SmallCloseButton()
        {
            this.DefaultStyleKey = typeof(SmallCloseButton);
            this.IsTabStop = false;
        }
    }
}

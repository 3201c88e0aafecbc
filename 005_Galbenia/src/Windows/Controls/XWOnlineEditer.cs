using System.Windows;
using System.Windows.Controls;

namespace Galbenia.Windows.Controls
{
    /// <summary>
    /// 在线编辑器：工具栏(XWOnlineEditerMenu)和富文本编辑框(XWRichTextBox)放在一块画布上；
    /// 工具栏的调色板也显示在这块画布上。
    /// </summary>
    [TemplatePart(Name = "EditerCanvas", Type = typeof(Canvas))]
    [TemplatePart(Name = "menu", Type = typeof(XWOnlineEditerMenu))]
    [TemplatePart(Name = "richTextBox", Type = typeof(XWRichTextBox))]
    public class XWOnlineEditer : Control
    {
        private Canvas editerCanvas;
        private XWOnlineEditerMenu menu;
        private XWRichTextBox richTextBox;

        public XWOnlineEditer()
        {
            DefaultStyleKey = typeof(XWOnlineEditer);
        }

        /// <summary>
        /// The menu is joined to the editor and its rich text box here, before the menu's own
        /// template is applied (it subscribes to the box's caret there).
        /// </summary>
        protected override void Initialize()
        {
            base.Initialize();
            this.editerCanvas = GetTemplateChild("EditerCanvas") as Canvas;
            this.menu = GetTemplateChild("menu") as XWOnlineEditerMenu;
            this.richTextBox = GetTemplateChild("richTextBox") as XWRichTextBox;
            this.menu.RichTextBox = this.richTextBox;
            this.menu.OnLineEditer = this;
        }

        /// <summary>
        /// 编辑器的画布
        /// </summary>
        internal Canvas EditerCanvas
        {
            get { return this.editerCanvas; }
        }

        /// <summary>
        /// 富文本编辑框
        /// </summary>
        public XWRichTextBox RichTextBox
        {
            get { return this.richTextBox; }
        }
    }
}

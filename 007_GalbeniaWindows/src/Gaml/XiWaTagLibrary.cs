namespace Galbenia.Windows.Gaml
{
    /// <summary>
    /// Tag library for the XW controls under the prefix "xw", registered by name like the
    /// extended controls.
    /// </summary>
    internal class XiWaTagLibrary : TagLibrary
    {
        private static TagLibrary instance;

        internal static TagLibrary Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new XiWaTagLibrary();
                }
                return instance;
            }
        }

        public XiWaTagLibrary() : base("xw", "Galbenia.Windows.Controls", "Galbenia.Windows.Controls")
        {
            RegisterTag("XWGrid", new TagInfo { ServerContextPropName = "PagerDataSource", IsUIObjectContainer = true });
            RegisterTag("VoucherGrid", new TagInfo { ServerContextPropName = "PagerDataSource", IsUIObjectContainer = true });
            RegisterTag("XWSelectorEdit");
            RegisterTag("XWSelectorColumn");
            RegisterTag("XWNumberColumn");
            RegisterTag("XWExpressionNumberColumn");
            RegisterTag("FiscalColumn");
            RegisterTag("HrefColumn");
            RegisterTag("XWMenuBar");
            RegisterTag("XWNextLayerButton");
            RegisterTag("XWPrevLayerButton");
            RegisterTag("XWGridFilterButton");
            RegisterTag("XWGridFilterPanel");
            RegisterTag("XWRichTextBox");
            RegisterTag("XWOnlineEditerMenu");
            RegisterTag("XWTable");
            RegisterTag("FiscalControl");
            RegisterTag("ImageViewer");
            RegisterTag("DayEdit");
            RegisterTag("MonthEdit");
            RegisterTag("GridFilterTreeView");
            // Controls that the XW dialogs (UI/*.gaml of part 005) use.
            RegisterTag("XWPrintButton");
            RegisterTag("XWDynamicEdit");
            RegisterTag("MessageMemo");
            RegisterTag("FontStyle");
            RegisterTag("ColorSelector");
        }
    }
}

/*
 * Declares two tag libraries for controls in the Galbenia.Windows.Controls assembly: one under
 * prefix "xw" for the root namespace, one under "xwp" for the Primitives namespace. Building the
 * xw library also registers a new xwp library, so a single construction brings both tag sets into
 * the registry.
 */
namespace Galbenia.Windows.Gaml
{
    /// <summary>
    /// Tag library for the XW controls under the prefix "xw", registered by name like the
    /// extended controls.
    /// </summary>
    internal class XiWaTagLibrary : TagLibrary
    {
        /// <summary>
        /// Created on first read and then reused; reading Instance does not itself register the xw
        /// library.
        /// </summary>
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

        /// <summary>
        /// Each construction registers a fresh xwp library, and Register compares by reference, so
        /// a second XiWaTagLibrary would add second copies of the xwp tags that Init rejects as
        /// duplicates; Instance builds it once.
        /// </summary>
        public XiWaTagLibrary() : base("xw", "Galbenia.Windows.Controls", "Galbenia.Windows.Controls")
        {
            // 命名空间为 Primitives 的 XW 控件在它们自己的标签库中，随本库一起注册
            TagLibrary.Register(new XiWaPrimitivesTagLibrary());
            // Only these two grids carry a TagInfo here; FindTagInfo returns null for every other
            // tag in both libraries.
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
            RegisterTag("XWRichTextBox");
            RegisterTag("XWOnlineEditerMenu");
            RegisterTag("XWTable");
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

    /// <summary>
    /// XW 控件中命名空间为 Galbenia.Windows.Controls.Primitives 的那些，前缀 "xwp"。
    /// </summary>
    internal class XiWaPrimitivesTagLibrary : TagLibrary
    {
        public XiWaPrimitivesTagLibrary() : base("xwp", "Galbenia.Windows.Controls.Primitives", "Galbenia.Windows.Controls")
        {
            RegisterTag("XWGridFilterButton");
            RegisterTag("XWGridFilterPanel");
            RegisterTag("FiscalControl");
        }
    }
}

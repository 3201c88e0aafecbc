/*
 * Registers the extended controls under the prefix "cx" by type name string, not by Type, and
 * exposes a lazily built shared instance the same way the core library does. Because the names are
 * plain strings, the compiler never checks them against real types. Of the 51 names, only DataGrid
 * and Chart pass a TagInfo with extra settings; the rest use the plain overload.
 */
using Galbenia.Silverlight.Extensions;

namespace Galbenia.Windows.Gaml
{
    /// <summary>
    /// Tag library for the extended controls under the prefix "cx". The extended controls build
    /// into the same assembly as the core library, so both pass the same assembly argument.
    /// </summary>
    internal class ExtensionsTagLibrary : TagLibrary
    {
        /// <summary>
        /// Null until Instance is first read.
        /// </summary>
        private static TagLibrary instance;

        internal static TagLibrary Instance
        {
            get
            {
                // The first read constructs and caches the library; every later read returns that
                // object.
                if (instance == null)
                {
                    instance = new ExtensionsTagLibrary();
                }

                return instance;
            }
        }

        /// <summary>
        /// Takes the same argument shape as the core library and differs only in the prefix.
        /// </summary>
        public ExtensionsTagLibrary() : base("cx", "Galbenia.Windows.Controls", "Galbenia.Windows.Controls")
        {
            // A misspelled name here still compiles, since nothing ties the string to a type at
            // build time.
            RegisterTag("Column");
            RegisterTag("TextColumn");
            RegisterTag("MemoColumn");
            RegisterTag("MDIPanel");
            RegisterTag("CheckBoxColumn");
            RegisterTag("CheckBoxList");
            RegisterTag("RadioButtonList");
            RegisterTag("PageControl");
            RegisterTag("TabPage");
            RegisterTag("TabList");
            RegisterTag("ExpandablePageControl");
            RegisterTag("LargeToolBar");
            RegisterTag("SelectorColumn");
            RegisterTag("MultiSelectColumn");
            RegisterTag("LargeToolButton");
            RegisterTag("DateColumn");
            RegisterTag("DateTimeColumn");
            RegisterTag("DropDownColumn");
            RegisterTag("NumberColumn");
            RegisterTag("PercentColumn");
            RegisterTag("ImageColumn");
            RegisterTag("RowDeleteColumn");
            RegisterTag("TreeView");
            RegisterTag("DataPager");
            RegisterTag("TreeNode");
            RegisterTag("StatusBar");
            RegisterTag("PhotoColumn");
            // Sets ServerContextPropName to "PagerDataSource" and marks the tag as a UI object
            // container; only this tag sets IsUIObjectContainer.
            RegisterTag("DataGrid", new TagInfo { ServerContextPropName = "PagerDataSource", IsUIObjectContainer = true });
            // The Assemblies block is a nested collection initializer. It adds both names to the
            // collection TagInfo already holds instead of assigning a new one, so it relies on
            // TagInfo creating that collection itself.
            RegisterTag("Chart", new TagInfo { ServerContextPropName = "DataSource", Assemblies = { "SLVisifire.Charts", "FJ.Core.dll" } });
            // From here to the end of the list, registrations go back to the plain name-only
            // overload.
            RegisterTag("PosPrint");
            RegisterTag("BarcodePrint");
            RegisterTag("MediaPlayer");
            RegisterTag("ReportAction");
            RegisterTag("MasterFields");
            RegisterTag("DetailFields");
            RegisterTag("ReportField");
            RegisterTag("MultiFileUploader");
            RegisterTag("NavButton");
            RegisterTag("HtmlViewer");
            RegisterTag("WebBrowser");
            RegisterTag("ListView");
            RegisterTag("ComboBox");
            RegisterTag("ComboBoxItem");
            RegisterTag("ToolBarComboBox");
            RegisterTag("ToolBar");
            RegisterTag("ToolBarItem");
            RegisterTag("ToolBarButton");
            RegisterTag("ToolBarSeparator");
            RegisterTag("DataGridAttach");
            RegisterTag("MenuBarAttach");
            RegisterTag("Attach");
        }
    }
}

/*
 * A singleton tag library, created on first access to Instance, that registers one tag, XWGrid, as
 * a UI-object container whose server context property is PagerDataSource.
 */
using System.Windows;
using System.Windows.Controls;
using Galbenia.Collections;
using Galbenia.Windows.Controls;

namespace Galbenia.Windows.Gaml {
    internal class UITestTagLibrary : TagLibrary {
        private static TagLibrary instance;

        internal static TagLibrary Instance {
            get {
                if (UITestTagLibrary.instance == null) {
                    UITestTagLibrary.instance = new UITestTagLibrary();
                }
                return UITestTagLibrary.instance;
            }
        }

        private UITestTagLibrary() : base("ut", "Galbenia.Windows.Controls", "SLUITests") {
            TagInfo tagInfo = new TagInfo();
            tagInfo.ServerContextPropName = "PagerDataSource";
            tagInfo.IsUIObjectContainer = true;
            base.RegisterTag("XWGrid", tagInfo);
        }
    }
}

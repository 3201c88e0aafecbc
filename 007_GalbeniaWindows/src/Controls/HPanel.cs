using System;
using System.Windows;
using Galbenia.Windows.Common;
using Galbenia.Windows.Controls.Primitives;

namespace Galbenia.Windows.Controls {
    /// <summary>
    /// Panel that lays its items out side by side, each field as a label and control pair. Inside
    /// a VPanel whose items are all horizontal panels, the VPanel's layout group places these items
    /// itself, so that labels line up across rows.
    /// </summary>
    public class HPanel : PanelBase {
        public HPanel()
            : base(LayoutDirection.Horz) {
        }

        /// <summary>
        /// Identifies the attached ColSpan property: how many label and control column pairs an
        /// item takes in its row.
        /// </summary>
        public static readonly DependencyProperty ColSpanProperty =
            DependencyProperty.RegisterAttached("ColSpan", typeof(int), typeof(HPanel), null);

        public static int GetColSpan(DependencyObject element) {
            if (element == null) {
                throw new ArgumentNullException("element");
            }
            return (int)element.GetValue(ColSpanProperty);
        }

        public static void SetColSpan(DependencyObject element, int value) {
            if (element == null) {
                throw new ArgumentNullException("element");
            }
            element.SetValue(ColSpanProperty, value);
        }

        /// <summary>
        /// 本面板在上级行中占的列数，大于 1 时有效。
        /// </summary>
        public int ColSpan {
            get;
            set;
        }

        /// <summary>
        /// Set by the parent's layout group when it places this panel's items in its own grid; the
        /// panel itself is then not shown.
        /// </summary>
        internal bool IsRenderedByParent {
            get;
            set;
        }

        /// <summary>
        /// When the parent places the items, hiding the panel alone would leave them showing, so
        /// each item and its label follow the panel.
        /// </summary>
        protected override void DoSetVisible(bool value) {
            base.DoSetVisible(value);
            if (this.IsRenderedByParent) {
                foreach (object item in base.Items) {
                    UIElement element = item as UIElement;
                    if (element != null) {
                        UIUtils.SetVisibleEx(element, value);
                    }
                }
            }
        }
    }
}

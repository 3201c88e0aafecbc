using System.Windows;

namespace Galbenia.Windows.Controls
{
    using Galbenia.Windows.Common;
    using Galbenia.Windows.Controls.Primitives;

    /// <summary>
    /// Lays out child blocks side by side; children may set the attached ColumnWidth.
    /// </summary>
    public class HBlock : BlockBase
    {
        public HBlock()
            : base(LayoutDirection.Horz) { }


        /// <summary>
        /// Identifies the ColumnWidth property.
        /// </summary>
        public static readonly DependencyProperty ColumnWidthProperty =
            DependencyProperty.RegisterAttached("ColumnWidth", typeof(GridLength), typeof(HBlock), null);


        /// <summary>
        /// Gets the length of the column definition.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <returns>
        /// A <see cref="T:System.Windows.GridLength"/> that contains the width of the column 
        /// definition.
        /// </returns>
        public static GridLength GetColumnWidth(DependencyObject element)
        {
            if (null == element) throw new System.ArgumentNullException("element");

            return (GridLength)element.GetValue(ColumnWidthProperty);
        }


        /// <summary>
        /// Sets the length of the column definition.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <param name="value">The value.</param>
        public static void SetColumnWidth(DependencyObject element, object value)
        {
            if (null == element) throw new System.ArgumentNullException("element");

            // Converted before storing because GetColumnWidth casts the stored value straight to
            // GridLength.
            value = GridLengthConverter.FromObject(value);
            element.SetValue(ColumnWidthProperty, value);
        }


        protected override Size MeasureOverride(Size availableSize)
        {
            // Runs before the base measure so nested VBlocks drop cached sizes and auto-width
            // blocks get a width before children are measured.
            this.DoResetWidth();

            return base.MeasureOverride(availableSize);
        }

        private void DoResetWidth()
        {
            Size size = Form.ClientSize;

            foreach (object item in this.Items)
            {
                // Every item must be a FrameworkElement; anything else makes this cast throw.
                FrameworkElement element = (FrameworkElement)item;
                if (element is VBlock)
                {
                    (element as VBlock).ClearMeasured();
                }

                if (element is BlockBase
                    && (element as BlockBase).AutoWidth)
                {
                    // Recomputed each measure pass from the form's current client width.
                    element.Width = AutoSizeHelper.GetAutoWidth(element,
                        size.Width);
                }
            }
        }
    }
}

/*
 * Defines a read-only grid column that shows an image beside the text the base text column
 * produces. GenerateElement builds a two-column Grid, with the image in a 25-pixel first column
 * and the base TextBlock in the second. RefreshCellContent depends on that child order to update
 * both parts for new row data. InitImage reads the image URL from the row through ImageField and
 * resolves it with UrlKind. All three editing members throw NotImplementedException.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Galbenia.Windows.Common;

namespace Galbenia.Windows.Controls
{
    public class PhotoColumn : TextColumnBase
    {
        private string _ImageField = null;
        private UrlKind _UrlKind ;

        public PhotoColumn()
            : base()
        {
        }

        public string ImageField
        {
            get { return _ImageField; }
            set { _ImageField = value; }
        }

        protected override FrameworkElement GenerateElement(Primitives.DataGridRow row, Primitives.DataGridCell cell, object rowData)
        {
            Grid grid = new Grid();
            grid.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(25) });
            grid.ColumnDefinitions.Add(new ColumnDefinition());
            // The wrapper takes the cell's height so the centered image lines up vertically with
            // the text.
            grid.Height = cell.Height;

            System.Windows.Controls.Image image = new System.Windows.Controls.Image();
            image.HorizontalAlignment = HorizontalAlignment.Center;
            image.VerticalAlignment = VerticalAlignment.Center;
            image.Stretch = Stretch.None;
            // Mouse input passes through the image to the elements beneath it instead of stopping
            // at the picture.
            image.IsHitTestVisible = false;
            InitImage(image, rowData);
            image.SetValue(Grid.ColumnProperty, 0);
            grid.Children.Add(image);

            // The cast assumes the base column produces a TextBlock and throws
            // InvalidCastException otherwise.
            TextBlock textBlock = (TextBlock)base.GenerateElement(row, cell, rowData);
            grid.Children.Add(textBlock);
            textBlock.SetValue(Grid.ColumnProperty, 1);

            return grid;
        }

        protected internal override void RefreshCellContent(FrameworkElement element, object rowData, Primitives.DataGridRow row, Primitives.DataGridCell cell)
        {
            if (element == null)
            {
                throw new ArgumentNullException("element");
            }
            Grid grid = element as Grid;
            if (grid == null)
            {
                throw Galbenia.Windows.Controls.DataGridError.DataGrid.ValueIsNotAnInstanceOf("element", typeof(Grid));
            }
            // Index 0 is the image and index 1 the TextBlock because GenerateElement adds them in
            // that order, so both lists must change together.
            InitImage((System.Windows.Controls.Image)grid.Children[0], rowData);
            InitElement((TextBlock)grid.Children[1], rowData, row.Index, cell);
        }

        protected override FrameworkElement GenerateEditingElement(Primitives.DataGridCell cell, object rowData)
        {
            throw new System.NotImplementedException("PhotoColumn 只能是只读的");
        }

        protected override object PrepareCellForEdit(FrameworkElement editingElement, RoutedEventArgs editingEventArgs)
        {
            throw new System.NotImplementedException();
        }

        private void InitImage(System.Windows.Controls.Image image, object rowData)
        {
            // In the designer, or before the column belongs to a grid, the image source is left
            // unset.
            if (!System.ComponentModel.DesignerProperties.IsInDesignTool && OwningGrid != null)
            {
                // A field value that is not a string yields a null URL through the as-cast.
                string url = DoGetFieldValue(rowData, ImageField) as string;
                image.Source = UIUtils.GetFormImageSource(OwningGrid, url, this.UrlKind);
            }
        }

        public UrlKind UrlKind
        {
            get { return _UrlKind; }
            set { _UrlKind = value; }
        }

        protected override EditBase CreateEditingControl()
        {
            throw new NotImplementedException();
        }
    }
}

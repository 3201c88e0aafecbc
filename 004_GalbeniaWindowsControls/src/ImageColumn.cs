/*
 * Read-only grid column that shows each cell's value as an image address. GenerateElement builds a
 * centered Image, and RefreshCellContent reuses an existing one; both load the source through
 * InitImage. Sorting and filtering are switched off in the constructor.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Galbenia.Windows.Common;
using Galbenia.Windows.Controls.Primitives;

namespace Galbenia.Windows.Controls
{
    /// <summary>
    /// 图片列：单元格显示字段值（地址）所指的图片；只读。
    /// </summary>
    public class ImageColumn : Column
    {
        public ImageColumn()
        {
            this.IsReadOnly = true;
            this.AllowSort = false;
            this.AllowFilter = false;
        }

        /// <summary>
        /// 地址的种类。
        /// </summary>
        public UrlKind UrlKind { get; set; }

        /// <summary>
        /// 报表中图片的宽度，0 为列宽。
        /// </summary>
        public double ReportImageWidth { get; set; }

        /// <summary>
        /// 报表中图片的高度，0 为列宽。
        /// </summary>
        public double ReportImageHeight { get; set; }

        protected override FrameworkElement GenerateElement(DataGridRow row, DataGridCell cell, object rowData)
        {
            System.Windows.Controls.Image image = new System.Windows.Controls.Image();
            // Uniform keeps the picture's aspect ratio while fitting it into the cell.
            image.Stretch = Stretch.Uniform;
            image.HorizontalAlignment = HorizontalAlignment.Center;
            image.VerticalAlignment = VerticalAlignment.Center;
            this.InitImage(image, rowData);
            return image;
        }

        protected internal override void RefreshCellContent(FrameworkElement element, object rowData, DataGridRow row, DataGridCell cell)
        {
            System.Windows.Controls.Image image = element as System.Windows.Controls.Image;
            if (image == null)
            {
                // Recycled cell content must be the Image built by GenerateElement; any other
                // element is rejected with an exception.
                throw DataGridError.DataGrid.ValueIsNotAnInstanceOf("element", typeof(System.Windows.Controls.Image));
            }
            this.InitImage(image, rowData);
        }

        private void InitImage(System.Windows.Controls.Image image, object rowData)
        {
            // In a design tool, or before the column belongs to a grid, no source is set, because
            // resolving the address needs the owning grid.
            if (DesignerProperties.IsInDesignTool || this.OwningGrid == null)
            {
                return;
            }
            // A non-string value becomes null here, so it clears the image the same way a null or
            // empty string does.
            string url = this.DoGetCellValue(rowData) as string;
            image.Source = string.IsNullOrEmpty(url) ? null : UIUtils.GetFormImageSource(this.OwningGrid, url, this.UrlKind);
        }
    }
}

/*
 * Defines a read-only grid column whose cells are underlined labels that recolour on hover and
 * raise LinkClick with the row's data when clicked. GenerateElement builds one label per row and
 * wires its click and mouse handlers. Both GenerateElement and RefreshCellContent pass through
 * InitLable, which sets alignment, text and row data only outside the designer and once the column
 * belongs to a grid. The lbl field is shared by every cell and holds whichever label was last
 * clicked or refreshed, so Text reads and writes that label. The editing overrides throw, matching
 * IsReadOnly set in the constructor.
 */
using Galbenia.Windows.Controls.Primitives;

using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.ComponentModel;

namespace Galbenia.Windows.Controls
{
    /// <summary>
    /// 链接列
    /// </summary>
    public class HrefColumn : Column
    {
        #region Constructors
        /// <summary>
        /// 新建一个HrefColumn
        /// </summary>
        public HrefColumn()
            : base()
        {
            // Defaults are centred header and text, blue normal and red hover colours, and a
            // read-only column to match the editing overrides below, which throw.
            this.HeaderAlign = HorizontalAlignment.Center;
            this.TextAlign = HorizontalAlignment.Center;
            this.DefaultColor = "blue";
            this.HoverColor = "red";
            this.IsReadOnly = true;
        }
        #endregion
        #region Fields
        /// <summary>
        /// Last label handled by LabelClick or RefreshCellContent; it is null until one of them
        /// runs and is shared by all cells of the column.
        /// </summary>
        private XWLabel lbl;
        private string url;
        private string hoverColor;
        private string defaultColor;
        private bool wordWrap;
        #endregion

        #region Events
        /// <summary>
        /// 链接点击事件
        /// </summary>
        public event EventHandler<HrefColumnClickEventArgs> LinkClick;
        #endregion

        #region Properties

        /// <summary>
        /// 标签
        /// </summary>
        public string Text
        {
            get
            {
                return lbl.Text;
            }
            set
            {
                // A value set before any label has been clicked or refreshed is dropped without
                // error.
                if (lbl == null)
                {
                    return;
                }
                lbl.Text = value;
            }
        }
        /// <summary>
        /// 链接地址
        /// </summary>
        public string Url 
        {
            get => url;
				set => url = value; 
        }
        /// <summary>
        /// 鼠标悬停时的颜色
        /// </summary>
        public string HoverColor 
        {
            get => hoverColor;
				set => hoverColor = value; 
        }
        /// <summary>
        /// 默认颜色
        /// </summary>
        public string DefaultColor 
        {
            get => defaultColor;
				set => defaultColor = value; 
        }

        /// <summary>
        /// 内容是否自动换行
        /// </summary>
        public bool WordWrap
        {
            get { return wordWrap; }
            set { wordWrap = value; }
        }

        #endregion
        #region Methods

        private void LabelMouseLeave(object sender, MouseEventArgs e)
        {
            // One handler serves every label, so the sender decides which label returns to
            // DefaultColor.
            if (sender is XWLabel label)
            {
                label.TextColor = DefaultColor;
            }
        }

        private void LabelMouseEnter(object sender, MouseEventArgs e)
        {
            if (sender is XWLabel label)
            {
                // Reads HoverColor at event time, so a change to it affects labels that already
                // exist.
                label.TextColor = HoverColor;
            }
        }

        private void LabelClick(object sender, EventArgs e)
        {
            // Stores the clicked label in the shared field, which Text then reads.
            lbl = sender as XWLabel;
            // No event is raised for a label not yet bound to a row (RowData null) or whose text
            // is empty or only whitespace.
            if ((lbl.RowData == null) || string.IsNullOrEmpty(lbl.Text.Trim())) return;
            // Copying to a local means a subscriber removed between the null check and the call
            // cannot leave the invocation null.
            EventHandler<HrefColumnClickEventArgs> handler = LinkClick;
            if (handler != null)
            {
                handler(this, new HrefColumnClickEventArgs(lbl.RowData));
            }
        }

        #endregion
        #region Overrides
        /// <summary>
        /// 生成列元素
        /// </summary>
        /// <param name="row"></param>
        /// <param name="cell"></param>
        /// <param name="rowData"></param>
        /// <returns></returns>
        protected override FrameworkElement GenerateElement(Primitives.DataGridRow row, Primitives.DataGridCell cell, object rowData)
        {
            // Each row gets its own label: RowIndex comes from the generating row, while text,
            // alignment and RowData come from InitLable.
            XWLabel label = new XWLabel();
            label.VerticalAlignment = VerticalAlignment.Center;
            label.BorderThickness = new Thickness(0);
            label.TextColor = DefaultColor;
            label.UnderlineFont = true;
            label.WordWrap = WordWrap;
            label.RowIndex = row.Index;

            label.Click += LabelClick;
            label.MouseEnter += LabelMouseEnter;
            label.MouseLeave += LabelMouseLeave;

            InitLable(label, rowData);

            return label;
        }
        /// <summary>
        /// 刷新单元格内容
        /// </summary>
        /// <param name="element"></param>
        /// <param name="rowData"></param>
        /// <param name="row"></param>
        /// <param name="cell"></param>
        protected internal override void RefreshCellContent(FrameworkElement element, object rowData, Primitives.DataGridRow row, Primitives.DataGridCell cell)
        {
            if (element == null)
            {
                throw new ArgumentNullException("element");
            }

            // The element must be a label made by GenerateElement, and any other type throws; it
            // also becomes the shared lbl.
            lbl = element as XWLabel;
            if (lbl == null)
            {
                throw DataGridError.DataGrid.ValueIsNotAnInstanceOf("element", typeof(XWLabel));
            }
            InitLable(lbl, rowData);
        }
        /// <summary>
        /// 这个方法生成的元素不应被使用
        /// </summary>
        /// <param name="cell"></param>
        /// <param name="rowData"></param>
        /// <returns></returns>
        protected override FrameworkElement GenerateEditingElement(Galbenia.Windows.Controls.Primitives.DataGridCell cell, object rowData)
        {
            throw new NotImplementedException("HrefColumn 应该是只读的");
        }
        /// <summary>
        /// 这个方法不应被使用
        /// </summary>
        /// <param name="editingElement"></param>
        /// <param name="editingEventArgs"></param>
        /// <returns></returns>
        protected override object PrepareCellForEdit(FrameworkElement editingElement, RoutedEventArgs editingEventArgs)
        {
            throw new NotImplementedException("HrefColumn 是只读的");
        }
		/// <summary>
		/// 初始化 label
		/// </summary>
		/// <param name="label"></param>
		/// <param name="rowData"></param>
		private void InitLable(XWLabel label, object rowData)
		{
			// In the designer or before the column has a grid, the label keeps only the styling
			// from GenerateElement, with no text or RowData, so LabelClick ignores clicks on it.
			if (!DesignerProperties.IsInDesignTool && OwningGrid != null)
			{
				label.HAlign = TextAlign;
				// DoGetCellText supplies this row's display text from the base column.
				label.Text = DoGetCellText(rowData);
				label.RowData = rowData;
			}
        }

        #endregion
    }

    /// <summary>
    /// Label that carries its row index and row data, so click handlers can recover the row from
    /// the sender alone.
    /// </summary>
    internal class XWLabel : Label
    {
        private int rowIndex;
        private object rowData;
        public int RowIndex
        {
            get { return rowIndex; }
            set { rowIndex = value; }
        }

        public object RowData
        {
            get { return rowData; }
            set { rowData = value; }
        }
    }
}

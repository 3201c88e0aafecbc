/*
 * Represents one report table cell: it holds text, border, barcode and fiscal settings, works out
 * its merged size from the rows and columns it spans, and draws itself as text, barcode, image or
 * fiscal grid according to CellKind. RefreshLayout resets Width and Height, rebuilds them from the
 * original widths and row heights under the span, hides the cells the span covers, and then
 * RefreshRenderContext decides whether the bottom edge is drawn. Render reads that size and
 * CanRenderBottomBorder, so layout has to run before rendering. PrepareGroupData and PrepareData3
 * overwrite Text in place with computed values, and PrepareData3 also records page totals in an
 * engine-wide dictionary.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using Galbenia.Data;
using Galbenia.Report.Common;
using Galbenia.Report.Devices;
using Galbenia.Report.Kernel;
using Galbenia.Report.Toolkit.BarCode;
using Galbenia.Serialization.Xml;

namespace Galbenia.Report.Elements
{
    /// <summary>
    /// 报表(单)元格
    /// </summary>
    public class Cell : TextElementBase, IPrepareRenderGroupData
    {
        /// <summary>
        /// 单元格默认高度
        /// </summary>
        internal const double DefaultCellHeight = 5; //改成与具单元格一样的高度.
        /// <summary>
        /// 设计界面可见
        /// </summary>
        internal bool DesignVisible
        {
            get { return designVisible; }
            set { designVisible = value; }
        }

        /// <summary>
        /// 单元格类别
        /// </summary>
        private CellKind cellKind;

        /// <summary>
        /// 横向合并的单元格个数
        /// </summary>
        private int colSpan = 1;

        /// <summary>
        /// 从属行
        /// </summary>
        private DataRow dataRow;

        /// <summary>
        /// 纵向合并的单元格个数
        /// </summary>
        private int rowSpan = 1;

        /// <summary>
        /// 此单元格是否可见（即当前单无格需要呈现在设计器的界面上）
        /// </summary>
        private bool isVisible = true;

        /// <summary>
        /// 设计界面是否可见
        /// </summary>
        private bool designVisible = true;

        /// <summary>
        /// 小数点位数
        /// </summary>
        private int digitally = 0;

        /// <summary>
        /// 单元格的原始宽度
        /// </summary>
        private double origWidth = 0;

        /// <summary>
        /// 单元格的原始高度
        /// </summary>
        private double origHeight = 0;

        /// <summary>
        /// 单元格的宽度(默认值为：3.4)
        /// </summary>
        private double cellWidth;


#region 条码相关

        /// <summary>
        /// 条码
        /// </summary>
        private BarCodeKind barCodeKind = BarCodeKind.Unspecified;
        /// <summary>
        /// 是否显示鉴别码
        /// </summary>
        private bool showLabel = true;

        /// <summary>
        /// 指示当绑定的内容为零或空时,是否显示空格.
        /// </summary>
        private bool displayEmptyForZero = false;
        
#endregion

        /// <summary>
        /// 构造函数
        /// </summary>
        public Cell()
        {
            ColSpan = 1;
            RowSpan = 1;

            X = 0;
            Y = 0;
            FontSize = 9; // (9.5模式下) 8c+1.5c = 9.5c

            LeftLineWidth = 1;
            LeftLineVisible = true;
            LeftLineKind = LineKind.Solid;

            TopLineWidth = 1;
            TopLineVisible = true;
            TopLineKind = LineKind.Solid;

            RightLineWidth = 1;
            RightLineVisible = true;
            RightLineKind = LineKind.Solid;

            BottomLineWidth = 1;
            BottomLineVisible = true;
            BottomLineKind = LineKind.Solid;

            DotPositon = 2;

            // The original size is copied only after Width and Height are set, so a default cell
            // starts with an original size of 20 by DefaultCellHeight (5). RefreshLayout later
            // rebuilds Width from these original widths, not from Width.
            Width = 20;
            Height = DefaultCellHeight;
            origWidth = Width;
            origHeight = Height;
            IsVisible = true;
            AccounttantLineVisble = true;
            displayEmptyForZero = false;
            cellWidth = 3.4;
        }

        /// <summary>
        /// Copy constructor used by Clone; it copies spans, visibility, original size, kind,
        /// barcode and render flags on top of what the base copies. Row, RowIndex, ColumnIndex,
        /// MasterDataRow, IsSelected, Digitally and DesignVisible keep their defaults here, so a
        /// clone has to be attached to a row again before layout or rendering.
        /// </summary>
        internal Cell(Cell cell)
            : base(cell)
        {
            ColSpan = cell.colSpan;
            RowSpan = cell.rowSpan;
            IsVisible = cell.IsVisible;
            origHeight = cell.origHeight;
            origWidth = cell.origWidth;
            cellKind = cell.cellKind;
            barCodeKind = cell.BarcodeKind;
            showLabel = cell.ShowLabel;
            this.SizeColumnStartWith = cell.SizeColumnStartWith;
            this.CanRenderBottomBorder = cell.CanRenderBottomBorder;
            this.AccounttantLineVisble = cell.AccounttantLineVisble;
            this.DisplayEmptyForZero = cell.DisplayEmptyForZero;
            this.cellWidth = cell.CellWidth;
        }

        /// <summary>
        /// 初始化一个<see cref="Cell"/>类的实例
        /// 此构造主要用于时标单元格Cell的初始化.
        /// </summary>
        /// <param name="orgWidth">对应时标单元格的原始宽度.</param>
        /// <param name="orgHeight">对应时标单元格的原始高度.</param>
        public Cell(double orgWidth, double orgHeight)
            : this()
        {
            // Runs the default constructor first, so Width and Height stay at 20 by 5 while the
            // original size takes the given values.
            origWidth = orgWidth;
            origHeight = orgHeight;
        }

        /// <summary>
        /// 获取或设置单元格类别
        /// </summary>
        [DefaultValue(CellKind.Default)]
        public CellKind CellKind
        {
            get { return cellKind; }
            set { cellKind = value; }
        }

        /// <summary>
        /// 指示当绑定的内容为零或空时，是否显示空格.
        /// </summary>
        [DefaultValue(false)]
        public bool DisplayEmptyForZero
        {
            get { return displayEmptyForZero; }
            set { displayEmptyForZero = value; }
        }

        /// <summary>
        /// 获取或设置横向合并的单元格个数
        /// </summary>
        [DefaultValue(1)]
        public int ColSpan
        {
            get { return colSpan; }
            set { colSpan = value; }
        }

        /// <summary>
        /// 获取或设置纵向合并的单元格个数
        /// </summary>
        [DefaultValue(1)]
        public int RowSpan
        {
            get { return rowSpan; }
            set { rowSpan = value; }
        }

        /// <summary>
        /// 获取或设置单元格的宽度.
        /// </summary>
        /// <remarks>
        /// 该宽度不包括左右线的宽度.
        /// </remarks>
        /// <value>
        /// 单位为毫米.
        /// </value>
        public double CellWidth
        {
            get { return cellWidth; }
            set { cellWidth = value; }
        }

        /// <summary>
        /// ContentX, ContentY, ContentWidth and ContentHeight give the area inside the four border
        /// lines, used to place a barcode; for example X = 10, Width = 20 and border widths of 1
        /// give ContentX = 11 and ContentWidth = 18.
        /// </summary>
        private double ContentX
        {
            get { return X + LeftLineWidth; }
        }

        private double ContentY
        {
            get { return Y + TopLineWidth; }
        }

        private double ContentHeight
        {
            get { return Height - TopLineWidth - BottomLineWidth; }
        }

        private double ContentWidth
        {
            get { return Width - LeftLineWidth - RightLineWidth; }
        }

        /// <summary>
        /// 小数点位数
        /// </summary>
        public int Digitally
        {
            get { return digitally; }
            set { digitally = value; }
        }

        /// <summary>
        /// RowIndex is used by SetCellStyle to find the previous row in the table; ColumnIndex is
        /// used to find neighbouring cells in Row.Cells and the first column of the span.
        /// </summary>
        internal int RowIndex { get; set; }

        internal int ColumnIndex { get; set; }

        internal DataRow MasterDataRow
        {
            get { return dataRow; }
            set { dataRow = value; }
        }

        /// <summary>
        /// 获取或设置是否显示鉴别码
        /// </summary>
        [DefaultValue(true)]
        public bool ShowLabel
        {
            get { return showLabel; }
            set { showLabel = value; } 
        }

        /// <summary>
        /// 获取或设置条码类型
        /// </summary>
        [DefaultValue(BarCodeKind.Unspecified)]
        public BarCodeKind BarcodeKind
        {
            get { return barCodeKind; }
            set { barCodeKind = value; }
        }

        /// <summary>
        /// Set by RefreshRenderContext and read by RenderBorder to decide whether this cell draws
        /// its own bottom edge.
        /// </summary>
        internal bool CanRenderBottomBorder {get;set;}

        /// <summary>
        /// Cleared by RefreshRowCellsLayout on every cell covered by another cell's span; a hidden
        /// cell returns early from RefreshLayout and keeps its size.
        /// </summary>
        internal bool IsVisible
        {
            get { return isVisible; }
            set { isVisible = value; }
        }

        /// <summary>
        /// 判断此单元格是否为选定
        /// 主要用于实时标签设计界面中对象选定情况显示，故 <see cref="IsVisible"/> 为true时,该属性才有意义
        /// </summary>
        internal bool IsSelected { get; set; }

        /// <summary>
        /// Owning row; its Index, Cells and TableElement are read by layout, styling and border
        /// drawing, so it must be set before any of them run.
        /// </summary>
        internal Row Row { get; set; }

        /// <summary>
        /// Original widths of the spanned cells are summed in RefreshRowCellsLayout to get the
        /// merged Width, which layout overwrites.
        /// </summary>
        public double OrigWidth
        {
            get { return origWidth; }
            set { origWidth = value; }
        }

        public double OrigHeight
        {
            get { return origHeight; }
            set { origHeight = value; }
        }

        internal override ReportElement Clone()
        {
            return new Cell(this);
        }

        public bool IsExpandSizeGroup { get; set; }

        public string SizeColumnStartWith { get; set; }

        /// <summary>
        /// 获取或设置应用到此单元格的会计格线的显示标志.
        /// </summary>
        [DefaultValue(true)]
        public bool AccounttantLineVisble
        {
            get { return accounttantLineVisble; }
            set { accounttantLineVisble = value; }
        }
        private bool accounttantLineVisble = true;

        /// <summary>
        /// 复制属性，该方法用于 <see cref="Cell"/> 与 <see cref="FiscalCell"/> 之间的转换.
        /// </summary>
        /// <param name="sourceCell">复制的源单元格。</param>
        /// <param name="setText">是否复制字段类别及文本内容。</param>
        internal void CopyProperty(Cell sourceCell, bool setText)
        {
            if (setText)
            {
                FieldKind = sourceCell.FieldKind;
                Text = sourceCell.Text;
            }
            CellKind = sourceCell.CellKind;
            WordWrap = sourceCell.WordWrap;
            showLabel = sourceCell.showLabel;
            BarcodeKind = sourceCell.BarcodeKind;
            DotPositon = sourceCell.DotPositon;
            DecimalDigits = sourceCell.DecimalDigits;
            TextHAlign = sourceCell.TextHAlign;
            TextVAlign = sourceCell.TextVAlign;
            TextFormat = sourceCell.TextFormat;
            LeftLineWidth = sourceCell.LeftLineWidth;
            LeftLineVisible = sourceCell.LeftLineVisible;
            LeftLineKind = sourceCell.LeftLineKind;
            TopLineWidth = sourceCell.TopLineWidth;
            TopLineVisible = sourceCell.TopLineVisible;
            TopLineKind = sourceCell.TopLineKind;
            RightLineWidth = sourceCell.RightLineWidth;
            RightLineVisible = sourceCell.RightLineVisible;
            RightLineKind = sourceCell.RightLineKind;
            BottomLineWidth = sourceCell.BottomLineWidth;
            BottomLineVisible = sourceCell.BottomLineVisible;
            BottomLineKind = sourceCell.BottomLineKind;
            FontName = sourceCell.FontName;
            FontSize = sourceCell.FontSize;
            BoldFont = sourceCell.BoldFont;
            UnderlineFont = sourceCell.UnderlineFont;
            ItalicFont = sourceCell.ItalicFont;
            TextColor = sourceCell.TextColor;
            AccounttantLineVisble = sourceCell.AccounttantLineVisble;
            DisplayEmptyForZero = sourceCell.DisplayEmptyForZero;
        }

        /// <summary>
        /// 清空单元格内容.
        /// </summary>
        internal void Clear()
        {
            // Only the content is reset; borders, font and spans stay as they are.
            CellKind = CellKind.Default;
            FieldKind = FieldKind.None;
            Text = "";
        }

        /// <summary>
        /// 获取单元格的下边框是否显示.
        /// 组合表中出现合并列时，上部单元格的下边框很可能会因显示条件而被部分遮挡.
        /// </summary>
        internal void RefreshRenderContext(List<Row> rows, bool isDefautTable)
        {
            // The row just below the span: with Row.Index 2, RowSpan 2 and 5 rows this is rows[4],
            // while Row.Index 3 gives index 5, which is out of range, so nextRow is null.
            Row nextRow = ((Row.Index + RowSpan) < rows.Count) ? rows[Row.Index + RowSpan] : null;

            // The bottom edge is drawn when nothing lies below, or when this cell's right edge
            // goes past the next row's; for example X 30 and Width 20 give 50, which is past a
            // next row at X 0 with Width 40.
            this.CanRenderBottomBorder = (nextRow == null)
                || ((X + Width).IsGreaterThan(nextRow.X + nextRow.Width));
            // From here the next row lies under the whole cell, so the flag stays false unless one
            // of the cases below turns it on.
            if (!this.CanRenderBottomBorder)
            {
                // Looks for any Total field in the next row; it matters only for non-default
                // tables.
                bool TotalRuleExists = false;
                for (int i = 0; i < nextRow.Cells.Count; i++)
                {
                    if (nextRow.Cells[i].FieldKind == FieldKind.Total)
                    {
                        TotalRuleExists = true;
                        break;
                    }
                }
                if (isDefautTable==false)
                {
                    // When the template does not show totals on the page and the next row holds a
                    // Total field, the edge is drawn.
                    if (!Engine.Instance.Template.IsShowTotalInPage && TotalRuleExists)
                    {
                        CanRenderBottomBorder = true;
                        return;
                    }
                }
                // A dash row below makes the edge follow this cell's own BottomLineVisible.
                if (nextRow.IsDashRow)
                {
                    CanRenderBottomBorder = this.BottomLineVisible;
                    return;
                }
                // With one cell below, the edge is drawn only if this bottom line is visible and
                // that cell's top line is hidden; any other case leaves it false.
                if (nextRow.Cells.Count == 1)
                {
                    if (BottomLineVisible)
                        if (nextRow.Cells[0].TopLineVisible == false)
                            CanRenderBottomBorder = true;
                    return;
                }
                // Finds the cell below whose range holds this cell's X: with cells below at X 0,
                // 20 and 40 and this X 25, index 1 matches because 20 <= 25 and 40 > 25. A next
                // row with no cells skips the loop and leaves the flag false.
                for (int i = 0; i < nextRow.Cells.Count; i++)
                {
                    // The last cell below is handled on its own; if it starts at or left of X,
                    // only this cell's BottomLineVisible is checked, not that cell's top line.
                    if (i == nextRow.Cells.Count - 1)
                    {
                        if (nextRow.Cells[i].X <= this.X )
                        {
                            if (this.BottomLineVisible)
                                CanRenderBottomBorder = true;

                        }
                       
                        return;
                    }
                    if (nextRow.Cells[i].X <= X && nextRow.Cells[i + 1].X > X)
                    {
                        if (BottomLineVisible)
                        {
                            if (nextRow.Cells[i].TopLineVisible == false)
                                CanRenderBottomBorder = true;
                        }
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// 刷新组合表单元格布局属性.
        /// </summary>
        internal void RefreshLayout(bool isDefautTable)
        {
            // This row's cells give the columns for every spanned row; a hidden cell, or a table
            // with no rows, returns before the size is reset.
            var rows = Row.TableElement.Rows;
            var cells = Row.Cells;

            if ((!IsVisible) || (rows == null))
                return;

            // Height is summed and Width is the widest row. With RowSpan 3 at Row.Index 4 in a
            // 6-row table, only the first two spanned rows are counted.
            Height = 0;
            Width = 0;
            for (int i = 0; i < RowSpan; i++)
            {
                if ((Row.Index + i) >= rows.Count)
                    break;

                RefreshRowCellsLayout(rows, cells, i);
            }

            // Runs after the size is final because the border test uses X + Width.
            RefreshRenderContext(rows, isDefautTable);
        }

        /// <summary>
        /// For one spanned row, maps each spanned column through row.CalcInSpanAreaCell and stops
        /// at the first null or past the last column. Each cell found except the anchor (row 0,
        /// column 0) is hidden. For example ColSpan 2, RowSpan 2, original widths 20 and 15 and row
        /// heights 5 and 6 give Width 35 and Height 11.
        /// </summary>
        private void RefreshRowCellsLayout(RowCollection rows, CellCollection cells, int rowIndex)
        {
        	var row = rows[Row.Index + rowIndex];
            var width = 0D;
            for (int c = 0; c < colSpan; c++)
            {
                if ((ColumnIndex + c) >= cells.Count)
                    break;
                Cell temp = row.CalcInSpanAreaCell(cells[this.ColumnIndex + c]);
                if (temp == null) break;
                if (rowIndex != 0 || c != 0) temp.IsVisible = false;
                width += temp.origWidth;
            }
            Height += row.Height;
            Width = Math.Max(width, Width);
        }

        internal override void Render(Device device)
        {
            // Width is saved and put back at the end, so the one-pixel shrink outside printing,
            // applied when the next cell in the row is hidden, lasts only for this call.
            var w = this.Width;
            if (device.RenderState != RenderState.Print)
            {
                if (this.Row.Cells.Count > ColumnIndex + 1 && !this.Row.Cells[ColumnIndex + 1].IsVisible)
                {
                    this.Width -= device.XPixieToMM(1);
                }
            }

            // The design path applies dash-row styling and draws placeholders; printing and
            // preview draw the real content.
            if (device.RenderState == RenderState.Design)
            {
                SetCellStyle();
                RenderDesign(device);
                RenderBorder(device);
            }

            else//打印和预览渲染
            {
                RenderElement(device);
                RenderBorder(device);
            }

            this.Width = w;
        }

        /// <summary>
        /// For a dash row, sets dashed green side and bottom lines and clears Text; these changes
        /// stay on the cell after rendering.
        /// </summary>
        private void SetCellStyle()
        {
            if (this.Row.IsDashRow)
            {
                //指示是虚拟行
                this.LeftLineKind = LineKind.Dash;
                this.RightLineKind = LineKind.Dash;
                this.BottomLineKind = LineKind.Dash;
                this.LeftLineColor = "green";
                this.RightLineColor = "green";
                this.BottomLineColor = "green";
                this.Text = "";

                // The top line is solid black only when the row before (by RowIndex) is not a dash
                // row, that is on the first of a run of dash rows; a dash row at index 0 gets a
                // dashed green top.
                if (RowIndex != 0 && !Row.TableElement.Rows[RowIndex - 1].IsDashRow)
                {
                    this.TopLineKind = LineKind.Solid;
                    this.TopLineColor = "black";
                }
                else
                {
                    this.TopLineKind = LineKind.Dash;
                    this.TopLineColor = "green";
                }
            }
        }

        private void RenderBarCode(Device device)
        {
            // The barcode is placed in the content area inside the borders, with Text as its data.
            Rect contentRect = GetContentRect(device);
            BarCodeElement barCodeElement = GetBarCodeElement();
            barCodeElement.Render(device);
        }

        private void RenderImage(Device device)
        {
            // Fills the content area first, in black for a selected cell in design mode and in the
            // default back colour otherwise.
            Rect rect = GetContentRect(device);
            if ((device.RenderState == RenderState.Design) && IsSelected)
                device.FillRect("black", rect);
            else
                device.FillRect(DefaultBackColor, rect);
            
            try 
			{ 
				byte[] image = null;
                // A cell with no field loads the file named by Text under a fixed folder prefix,
                // and empty Text leaves the image null; a bound field turns Text into bytes. Any
                // exception is ignored, so a failed image leaves only the filled background.
                if (this.FieldKind == FieldKind.None)
                {
                    if (!string.IsNullOrEmpty(this.Text))
                    {
                        image = ReportService.Instance.LoadBinaryFile("rwx\\" + Text);
                    }
                }
                else
                    image = ConvertUtils.StringToBytes(Text);
                device.Image(rect.X, rect.Y, rect.Width, rect.Height, image, Galbenia.Report.Devices.ImageRenderStyle.FullExpand); 
			} 
			catch  
			{//不处理异常 
			} 
        }

        private void RenderElement(Device device)
        {
            // Chooses the drawing by CellKind; a kind with no case here throws
            // NotImplementedException.
            switch (cellKind)
            {
                case CellKind.Default:
                    RenderText(device);
                    break;
                case CellKind.Barcode:
                    RenderBarCode(device);
                    break;
                case CellKind.Image:
                    RenderImage(device);
                    break;
                case CellKind.FiscalHeader:
                case CellKind.FiscalBody:
                    RenderFiscalElement(device);
                    break;
                default:
                    throw new NotImplementedException();
            }
        }

        /// <summary>
        /// 渲染设计界面元素
        /// </summary>
        /// <param name="device"></param>
        private void RenderDesign(Device device)
        {
            if (FieldKind == FieldKind.None &&
                (this.cellKind == CellKind.Barcode || this.cellKind == CellKind.Image))
            {//对于正常Cell的条码与Image，保持原样在设计界面显示
                RenderElement(device);
            }
            else
            {
                DoBeforeRenderDesign();
                if (cellKind == CellKind.Default ||
                    ((FieldKind == FieldKind.Detail || FieldKind == FieldKind.Master) &&
                    (cellKind == CellKind.Barcode || cellKind == CellKind.Image)))
                {
                    this.RenderText(device, IsSelected ? "black" : BackColor, IsSelected ? DefaultBackColor : TextColor);
                }
                else
                {
                    this.RenderElement(device);
                }
                this.DoAfterRenderDesign();
            }
        }

        /// <summary>
        /// Holds Text during design drawing; DoBeforeRenderDesign and DoAfterRenderDesign have to
        /// run as a pair, so Text afterwards is what it was before.
        /// </summary>
        private string textBuffer;

        private void DoBeforeRenderDesign()
        {
            textBuffer = Text;
        }

        private void DoAfterRenderDesign()
        {
            Text = textBuffer;
        }

        private void RenderFiscalElement(Device device)
        {
            // The fiscal grid receives this cell's CellWidth along with the copied layout and
            // text.
            FiscalElement fiscalElement = GetFiscalElement();
            fiscalElement.CellWidth = this.cellWidth;
            fiscalElement.Render(device);
        }

        /// <summary>
        /// Throws for any kind other than FiscalHeader or FiscalBody. It copies the whole cell
        /// rectangle, not the content area, together with Text, border visibility and selection.
        /// </summary>
        private FiscalElement GetFiscalElement()
        {
            FiscalElement fiscalElement = new FiscalElement();

            if (this.CellKind == CellKind.FiscalHeader)
            {
                fiscalElement.IsHeader = true;
            }
            else if (this.CellKind == CellKind.FiscalBody)
            {
                fiscalElement.IsHeader = false;
            }
            else
            {
                throw new Exception("尝试在非会计格子的单元格中获取会计格子对象。");
            }

            fiscalElement.X = X;
            fiscalElement.Y = Y;
            fiscalElement.Width = Width;
            fiscalElement.Height = Height;
            fiscalElement.Text = Text;
            fiscalElement.AccounttantLineVisble = AccounttantLineVisble;
            fiscalElement.TopLineVisible = this.TopLineVisible;
            fiscalElement.LeftLineVisible = this.LeftLineVisible;
            fiscalElement.RightLineVisible = this.RightLineVisible;
            fiscalElement.BottomLineVisible = this.BottomLineVisible;
            fiscalElement.IsSelected = this.IsSelected;

            return fiscalElement;
        }

        private void RenderBorder(Device device)
        {
            // Outside design mode an overprint template draws no borders.
            if ((device.RenderState != RenderState.Design) &&
                Engine.Instance.Template.IsOverPrint == true)
            {
                return;
            }
            // Top and left edges are drawn by each cell. The right edge is drawn only by the last
            // cell in the row, and the bottom edge only when CanRenderBottomBorder is set.
            Rect rect = GetClientRect(device);
            RenderTopBorder(device, rect);
            RenderLeftBorder(device, rect);
            if (this.ColumnIndex == this.Row.Cells.Count - 1)
            {
                RenderRightBorder(device, rect);
            }
            if (this.CanRenderBottomBorder)
            {
                RenderBottomBorder(device, rect);
            }
        }

        /// <summary>
        /// Draws the bottom edge without checking CanRenderBottomBorder or the overprint setting.
        /// </summary>
        internal void RenderBottomBorder(Device device)
        {
            Rect rect = GetClientRect(device);
            RenderBottomBorder(device, rect);
        }

        private BarCodeElement GetBarCodeElement()
        {
            // OwnerCell links the barcode back to this cell.
            BarCodeElement barCodeElement = new BarCodeElement();
            barCodeElement.BarCodeKind = barCodeKind;
            barCodeElement.ShowLabel = showLabel;
            barCodeElement.RawData = this.Text;
            barCodeElement.X = ContentX;
            barCodeElement.Y = ContentY;
            barCodeElement.Height = ContentHeight;
            barCodeElement.Width = ContentWidth;
            barCodeElement.TextHAlign = TextHAlign;
            barCodeElement.OwnerCell = this;
            return barCodeElement;
        }

        #region IPrepareRenderGroupData Members

        public void PrepareGroupData(ProducerContext context)
        {
            // Only GroupSum cells change. With grouping off the text becomes "0"; otherwise Text,
            // taken as a field name, is looked up in the current group's row of TotalTable. A
            // negative group index leaves Text unchanged.
            if (FieldKind != FieldKind.GroupSum) return;

            if (!context.TemplatePage.GetIsAllowGrouping())
            {
                Text = "0";
            }
            else
            {
                int curGroupIndex = context.CurProduceGroupIndex;
                if (curGroupIndex >= 0)
                {
                    Text = FieldTextByName(context.PageDetailData.TotalTable.Rows[curGroupIndex], Text);
                } 
            }
        }

        #endregion

        internal override void PrepareData3(VirtualPage page)
        {
            if (page!=null)
            {//添加合计字段值.
                // When Text names a page total, its value is stored under the template page index,
                // or under the master row index for an associated dataset. The first value stored
                // for a name and index is kept, and later ones are ignored.
                if (!string.IsNullOrEmpty(Text) && page.PageVariables.TotalSums.IsContainsKey(Text))
                {
                    string value = page.PageVariables.TotalSums.GetText(Text);
                    int index = page.TemplatePageIndex;
                    if (Engine.Instance.Dataset.IsAssociateDataSet) index = page.masterTableRowIndex;
                    IDictionary<string, string> curTotalList;
                    if (!Engine.Instance.TotalFieldDic.Keys.Contains(index))
                    {
                        curTotalList = new Dictionary<string, string>(); 
                        curTotalList.Add(this.Text, value);
                        Engine.Instance.TotalFieldDic.Add(index, curTotalList);
                    }
                    else
                    {
                        if (Engine.Instance.TotalFieldDic.TryGetValue(index, out curTotalList))
                        {
                            if (!curTotalList.Keys.Contains(this.Text))
                            {
                                curTotalList.Add(this.Text, value);
                            }
                        }
                    }
                }
            }

            // Text is replaced in place, so it no longer holds the variable or sum name; a second
            // call would use the computed value as the lookup name.
            switch (FieldKind)
            {
                case FieldKind.System:
                    Text = Engine.Instance.Content.SystemVariables.GetVariableValue(this.Text, page).ToString();
                    break;
                case FieldKind.CurPageSum:
                    Text = page.PageVariable.CurPageSums.GetText(Text);
                    break;
                case FieldKind.ToCurPageSum:
                    Text = page.PageVariable.ToCurPageSums.GetText(Text);
                    break;
                case FieldKind.Total:
                    Text = page.PageVariables.TotalSums.GetText(Text);
                    break;
            }




    	}
    }


}

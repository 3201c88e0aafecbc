/*
 * Holds one cell format and converts it to and from NPOI styles. Load copies an NPOI cell style
 * into the fields. Over layers one format on another by filling each Default setting from the
 * format beneath it. Save and SaveFont write the result into a new NPOI style and font. Key and
 * FontKey turn the settings into strings, so equal settings give equal strings. Only None and Thin
 * borders survive a load and save, and alignments other than left, center, right, top and bottom
 * are not mapped.
 */
using NPOI.SS.UserModel;
using NpoiVerticalAlignment = NPOI.SS.UserModel.VerticalAlignment;

namespace Galbenia.Documents.Excel
{
    /// <summary>
    /// The format of a cell or of a merged region. Settings left at Default take the region's
    /// setting beneath them, then the workbook's default.
    /// </summary>
    public class CellFormat
    {
        /// <summary>
        /// Over and SaveFont treat a null Name and a negative Height as unset.
        /// </summary>
        private WorkbookFont font = new WorkbookFont();
        private HorizontalCellAlignment alignment;
        private VerticalCellAlignment verticalAlignment;
        private ExcelDefaultableBoolean wrapText;
        /// <summary>
        /// This is not a Default-able setting: Over copies it from this format, never from the one
        /// beneath.
        /// </summary>
        private string formatString = "General";
        private CellBorderLineStyle topBorderStyle;
        private CellBorderLineStyle bottomBorderStyle;
        private CellBorderLineStyle leftBorderStyle;
        private CellBorderLineStyle rightBorderStyle;

        public IWorkbookFont Font
        {
            get { return font; }
        }

        public HorizontalCellAlignment Alignment
        {
            get { return alignment; }
            set { alignment = value; }
        }

        public VerticalCellAlignment VerticalAlignment
        {
            get { return verticalAlignment; }
            set { verticalAlignment = value; }
        }

        public ExcelDefaultableBoolean WrapText
        {
            get { return wrapText; }
            set { wrapText = value; }
        }

        /// <summary>
        /// Number format, "General" unless a loaded cell had another (dates hold yy, times mm).
        /// </summary>
        public string FormatString
        {
            get { return formatString; }
        }

        public CellBorderLineStyle TopBorderStyle
        {
            get { return topBorderStyle; }
            set { topBorderStyle = value; }
        }

        public CellBorderLineStyle BottomBorderStyle
        {
            get { return bottomBorderStyle; }
            set { bottomBorderStyle = value; }
        }

        public CellBorderLineStyle LeftBorderStyle
        {
            get { return leftBorderStyle; }
            set { leftBorderStyle = value; }
        }

        public CellBorderLineStyle RightBorderStyle
        {
            get { return rightBorderStyle; }
            set { rightBorderStyle = value; }
        }

        /// <summary>
        /// This format with each Default setting taken from the format beneath it.
        /// </summary>
        internal CellFormat Over(CellFormat beneath)
        {
            // With nothing beneath, the same instance comes back rather than a copy, so later
            // changes to it show in the result.
            if (beneath == null)
            {
                return this;
            }
            CellFormat result = new CellFormat();
            // Example: this format has alignment Default and bold True, and the one beneath has
            // alignment Center and bold False; the result is Center and True.
            result.font.Name = font.Name ?? beneath.font.Name;
            // A height of 0 counts as set; only a negative height falls through to the format
            // beneath.
            result.font.Height = font.Height >= 0 ? font.Height : beneath.font.Height;
            result.font.Bold = font.Bold != ExcelDefaultableBoolean.Default ? font.Bold : beneath.font.Bold;
            result.alignment = alignment != HorizontalCellAlignment.Default ? alignment : beneath.alignment;
            result.verticalAlignment = verticalAlignment != VerticalCellAlignment.Default ? verticalAlignment : beneath.verticalAlignment;
            result.wrapText = wrapText != ExcelDefaultableBoolean.Default ? wrapText : beneath.wrapText;
            result.formatString = formatString;
            result.topBorderStyle = topBorderStyle != CellBorderLineStyle.Default ? topBorderStyle : beneath.topBorderStyle;
            result.bottomBorderStyle = bottomBorderStyle != CellBorderLineStyle.Default ? bottomBorderStyle : beneath.bottomBorderStyle;
            result.leftBorderStyle = leftBorderStyle != CellBorderLineStyle.Default ? leftBorderStyle : beneath.leftBorderStyle;
            result.rightBorderStyle = rightBorderStyle != CellBorderLineStyle.Default ? rightBorderStyle : beneath.rightBorderStyle;
            return result;
        }

        internal string FontKey
        {
            // Enums join by their names, so the key reads name|height|bold, with the bold state
            // spelled as its enum name.
            get { return font.Name + "|" + font.Height + "|" + font.Bold; }
        }

        internal string Key
        {
            get
            {
                // FormatString is left out, so two formats that differ only in number format give
                // the same Key.
                return string.Join("|", FontKey, alignment, verticalAlignment, wrapText,
                    topBorderStyle, bottomBorderStyle, leftBorderStyle, rightBorderStyle);
            }
        }

        /// <summary>
        /// Reads the format of a cell of a loaded workbook.
        /// </summary>
        internal void Load(ICellStyle style, IWorkbook book)
        {
            // The workbook is needed because an NPOI style holds a font index, not the font
            // itself.
            IFont cellFont = style.GetFont(book);
            font.Name = cellFont.FontName;
            // The height is truncated to an int in NPOI's own FontHeight unit, and SaveFont writes
            // it back in that same unit.
            font.Height = (int)cellFont.FontHeight;
            font.Bold = cellFont.IsBold ? ExcelDefaultableBoolean.True : ExcelDefaultableBoolean.False;
            // Alignments other than these three, such as General or Justify, leave the field as it
            // was.
            switch (style.Alignment)
            {
                case HorizontalAlignment.Left: alignment = HorizontalCellAlignment.Left; break;
                case HorizontalAlignment.Center: alignment = HorizontalCellAlignment.Center; break;
                case HorizontalAlignment.Right: alignment = HorizontalCellAlignment.Right; break;
            }
            switch (style.VerticalAlignment)
            {
                case NpoiVerticalAlignment.Top: verticalAlignment = VerticalCellAlignment.Top; break;
                case NpoiVerticalAlignment.Center: verticalAlignment = VerticalCellAlignment.Center; break;
                case NpoiVerticalAlignment.Bottom: verticalAlignment = VerticalCellAlignment.Bottom; break;
            }
            // Wrap and bold always load as True or False, never Default, so in Over a loaded
            // format hides those settings in the format beneath it.
            wrapText = style.WrapText ? ExcelDefaultableBoolean.True : ExcelDefaultableBoolean.False;
            formatString = style.GetDataFormatString();
            topBorderStyle = ToLineStyle(style.BorderTop);
            bottomBorderStyle = ToLineStyle(style.BorderBottom);
            leftBorderStyle = ToLineStyle(style.BorderLeft);
            rightBorderStyle = ToLineStyle(style.BorderRight);
        }

        private static CellBorderLineStyle ToLineStyle(BorderStyle border)
        {
            // Any other NPOI border, such as Medium or Dashed, maps to Default, so Over takes that
            // side from beneath and Save writes None.
            if (border == BorderStyle.None) return CellBorderLineStyle.None;
            if (border == BorderStyle.Thin) return CellBorderLineStyle.Thin;
            return CellBorderLineStyle.Default;
        }

        /// <summary>
        /// Writes this format into a new style of the workbook being saved.
        /// </summary>
        internal void Save(ICellStyle style, IFont cellFont, IDataFormat dataFormat, string format)
        {
            // The caller supplies the font; SaveFont is the method that fills one from this
            // format.
            style.SetFont(cellFont);
            // A Default alignment sets nothing, so the new style keeps NPOI's own initial
            // alignment.
            switch (alignment)
            {
                case HorizontalCellAlignment.Left: style.Alignment = HorizontalAlignment.Left; break;
                case HorizontalCellAlignment.Center: style.Alignment = HorizontalAlignment.Center; break;
                case HorizontalCellAlignment.Right: style.Alignment = HorizontalAlignment.Right; break;
            }
            switch (verticalAlignment)
            {
                case VerticalCellAlignment.Top: style.VerticalAlignment = NpoiVerticalAlignment.Top; break;
                case VerticalCellAlignment.Center: style.VerticalAlignment = NpoiVerticalAlignment.Center; break;
                case VerticalCellAlignment.Bottom: style.VerticalAlignment = NpoiVerticalAlignment.Bottom; break;
            }
            // Default wrapping saves as no wrap.
            style.WrapText = wrapText == ExcelDefaultableBoolean.True;
            // The number format comes from the format argument, not from FormatString. GetFormat
            // returns the index for that format string and adds it to the workbook when it is new.
            style.DataFormat = dataFormat.GetFormat(format);
            style.BorderTop = ToBorder(topBorderStyle);
            style.BorderBottom = ToBorder(bottomBorderStyle);
            style.BorderLeft = ToBorder(leftBorderStyle);
            style.BorderRight = ToBorder(rightBorderStyle);
        }

        internal void SaveFont(IFont cellFont)
        {
            // An unset name or height keeps whatever the passed font already holds; a Default bold
            // saves as not bold.
            if (font.Name != null) cellFont.FontName = font.Name;
            if (font.Height >= 0) cellFont.FontHeight = font.Height;
            cellFont.IsBold = font.Bold == ExcelDefaultableBoolean.True;
        }

        private static BorderStyle ToBorder(CellBorderLineStyle lineStyle)
        {
            // Only Thin is kept; None and Default both save as no border.
            return lineStyle == CellBorderLineStyle.Thin ? BorderStyle.Thin : BorderStyle.None;
        }
    }
}

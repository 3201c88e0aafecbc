namespace Galbenia.Documents.Excel
{
    /// <summary>
    /// A format setting that is either left to the default or set on or off.
    /// </summary>
    public enum ExcelDefaultableBoolean
    {
        Default,
        True,
        False
    }

    /// <summary>
    /// Horizontal alignment of a cell. The report's alignments are parsed by name into it, so the
    /// names match System.Windows.HorizontalAlignment's.
    /// </summary>
    public enum HorizontalCellAlignment
    {
        Default,
        Left,
        Center,
        Right
    }

    /// <summary>
    /// Vertical alignment of a cell, parsed by name from System.Windows.VerticalAlignment.
    /// </summary>
    public enum VerticalCellAlignment
    {
        Default,
        Top,
        Center,
        Bottom
    }

    /// <summary>
    /// Line style of one cell border.
    /// </summary>
    public enum CellBorderLineStyle
    {
        Default,
        None,
        Thin
    }
}

namespace Galbenia.Report.Controls
{
    /// <summary>
    /// 报表控件的外形，决定拖动边框时可以改变的方向
    /// </summary>
    public enum ReportControlShape
    {
        /// <summary>矩形：四边和四角都可拖动</summary>
        Rectangle,
        /// <summary>三角形：同矩形</summary>
        Triangle,
        /// <summary>条码：宽度由条码长度决定，只能改变高度</summary>
        BarCode,
        /// <summary>线：只能沿线的方向改变长度</summary>
        Line
    }
}

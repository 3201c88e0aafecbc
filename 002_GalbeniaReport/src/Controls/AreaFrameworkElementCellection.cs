/*
 * Keeps the caption of one band area on a designer canvas. The constructor binds it to a canvas
 * and a band kind. Name maps that kind to a localized caption, and ShowName places the caption in
 * a Border at the current margin offsets. ShowName adds the Border to the canvas on first use and
 * only moves it afterwards, while Clear takes it off the canvas. The band, the top line and the
 * control-position map are only stored here for other code to read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Shapes;
using System.Windows;
using Galbenia.Report.Elements;
using Galbenia.Report.Kernel;
using Galbenia.Windows.Common;

namespace Galbenia.Report.Controls
{
    /// <summary>
    /// 按区域生成的编辑区域集合
    /// </summary>
    internal class AreaFrameworkElementCellection
    {
        /// <summary>
        /// 父控件
        /// </summary>
        private Canvas parentCanvas = null;
        /// <summary>
        /// One Border is reused for the caption. Whether it is among the canvas's children decides
        /// whether ShowName builds it or only repositions it.
        /// </summary>
        public Border tpBorder = new Border();       
        /// <summary>
        /// 界边高
        /// </summary>
        private double marginHeight = 0;
        /// <summary>
        /// 界边宽
        /// </summary>
        private double marginWidth = 0;
        /// <summary>
        /// 横线对象
        /// </summary>
        private Line topLine = null;
        /// <summary>
        /// 编辑区域对象列表
        /// </summary>
        private Dictionary<ReportControl, Point> controlsInBandArea = new Dictionary<ReportControl, Point>();
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="canvas"></param>
        /// <param name="reportRowType"></param>
        public AreaFrameworkElementCellection(Canvas canvas, BandKind reportRowType)
        {
            parentCanvas = canvas;
            this.reportRowType = reportRowType;
        }
        /// <summary>
        /// 编辑区域行类型
        /// </summary>
        public BandKind AreaReportRowType
        {
            get { return reportRowType; }
            set { reportRowType = value; }
        }
        /// <summary>
        /// 编辑区域对象列表
        /// </summary>
        public Dictionary<ReportControl, Point> ControlsInBandArea
        {
            get { return controlsInBandArea; }
            set { controlsInBandArea = value; }
        }
        /// <summary>
        /// 对应band
        /// </summary>
        private Band areaband;
        public Band AreaBand
        {
            get { return areaband; }
            set { areaband = value; }
        }

        /// <summary>
        /// 编辑区域行名称
        /// </summary>
        private string name;
        /// <summary>
        /// 报表区域行对应类型
        /// </summary>
        private BandKind reportRowType;
        /// <summary>
        /// 编辑区域行名称
        /// </summary>
        public string Name
        {
            get
            {
                // The caption is recomputed on every read from the band kind and the current
                // template margins, so it follows margin changes without a reset.
                switch (reportRowType)
                {
                    case BandKind.ReportHeader:
                        name = "报表头";
                        break;
                    case BandKind.PageHeader:
                        // With a top margin of 0 the page header gets an empty caption; the page
                        // footer does the same when the bottom margin is 0.
                        name = Engine.Instance.Template.PageSettings.MarginTop == 0 ? "" : "页眉";
                        break;
                    case BandKind.PageDetail:
                        name = "页明细";
                        break;
                    case BandKind.PageFooter:
                        name = Engine.Instance.Template.PageSettings.MarginBottom == 0 ? "" : "页脚";
                        break;
                    case BandKind.ReportFooter:
                        name = "报表尾";
                        break;
                    default:
                        name = "";
                        break;
                }
                // The Chinese caption passes through UIUtils.ConvertLanguage, so the length that
                // ShowName tests is the length of the returned text.
                return UIUtils.ConvertLanguage(name);
            }
        }
        /// <summary>
        /// 界边高
        /// </summary>
        public double MarginHeight
        {
            get { return marginHeight; }
            set { marginHeight = value; }
        }
        /// <summary>
        /// 界边宽
        /// </summary>
        public double MarginWidth
        {
            get { return marginWidth; }
            set { marginWidth = value; }
        }
        /// <summary>
        /// 横线对象
        /// </summary>
        public Line TopLine
        {
            get { return topLine; }
            set { topLine = value; }
        }
        /// <summary>
        /// 显示区域名称
        /// </summary>
        public void ShowName()
        {
            // Two-character captions are shifted right by 6. Untranslated, these are the page
            // header and page footer captions, while the three-character ones stay put. The 6 is
            // added to marginWidth on every such call, but the left offset is only applied when
            // the Border is first added.
            if (Name.Length == 2)
            {
                marginWidth = marginWidth + 6;
            }
            if (!parentCanvas.Children.Contains(tpBorder))
            {
                TextBlock nameTxt = new TextBlock();
                nameTxt.Text = Name;

                nameTxt.TextAlignment = TextAlignment.Center;
                // The caption sits one unit inside the margin corner: with marginWidth 40 and
                // marginHeight 100 it lands at left 41, top 101.
                tpBorder.Margin = new System.Windows.Thickness(marginWidth + 1, (double)marginHeight + 1, 0.0, (double)0.0);
                tpBorder.Child = nameTxt;
                nameTxt.VerticalAlignment = System.Windows.VerticalAlignment.Center;
                nameTxt.HorizontalAlignment = HorizontalAlignment.Center;
                parentCanvas.Children.Add(tpBorder);
            }
            else
            {
                // Later calls keep the original left offset, follow a changed marginHeight and
                // refresh the caption text.
                tpBorder.Margin = new System.Windows.Thickness(tpBorder.Margin.Left, (double)marginHeight + 1, 0.0, 0.0);
                (tpBorder.Child as TextBlock).Text = Name;
            }
        }
        /// <summary>
        /// 删除名称
        /// </summary>
        public void Clear()
        {
            // After removal, the next ShowName builds a fresh TextBlock inside the same Border.
            parentCanvas.Children.Remove(tpBorder);
        }
    }
}

/*
 * Defines a report element that draws a rectangle outline from four separately styled sides, each
 * with its own visibility, width, line kind and colour, plus a separate combined group of Line*
 * settings. Render wraps the drawing in the device's BeginRenderControl and EndRenderControl calls
 * and hands off to RenderBorder. RenderBorder asks IsEqualBorder whether all four sides share
 * every style value. If they differ, each visible side is drawn with its own style; if they match,
 * the four segments are drawn under one style, gated by LineVisible. Clone goes through the copy
 * constructor, and CreateControl builds a RectangleControl kept both in a field and in the
 * inherited ReportControl.
 */
namespace Galbenia.Report.Elements
{
    using System.Xml.Serialization;
    using Galbenia.Report.Devices;
    using Galbenia.Report.UI;
    using Galbenia.Serialization.Xml;
    using Galbenia.Report.Controls;

    /// <summary>
    /// 矩形表示图元素定义。 
    /// </summary>
    public class RectangleElement : BandElement
    {
        /// <summary>
        /// Holds the control made by CreateControl; it stays null until then and the copy
        /// constructor does not copy it, so a clone starts without a control.
        /// </summary>
        RectangleControl rectangleConrtol;


        /// <summary>
        /// 初始化 <see cref="RectangleElement"/> 类的新实例。
        /// </summary>
        public RectangleElement()
        {
            // 设置默认值。
            this.X = 20;
            // With X 20, Y 0, width 30 and height 20, the default outline spans from corner (20,
            // 0) to corner (50, 20) before the device converts the coordinates.
            this.Y = 0;
            this.Width = 30;
            this.Height = 20;

            // The combined group and all four sides are given identical settings here, so a new
            // element passes IsEqualBorder and is drawn through the shared-style branch.
            this.LineColor = DefaultTextColor;
            this.LineKind = Elements.LineKind.Solid;
            this.LineVisible = true;
            this.LineWidth = 1;

            this.BottomLineColor = DefaultTextColor;
            this.BottomLineKind = Elements.LineKind.Solid;
            this.BottomLineVisible = true;
            this.BottomLineWidth = 1;

            this.LeftLineColor = DefaultTextColor;
            this.LeftLineKind = Elements.LineKind.Solid;
            this.LeftLineVisible = true;
            this.LeftLineWidth = 1;

            this.RightLineColor = DefaultTextColor;
            this.RightLineKind = Elements.LineKind.Solid;
            this.RightLineVisible = true;
            this.RightLineWidth = 1;

            this.TopLineColor = DefaultTextColor;
            this.TopLineKind = Elements.LineKind.Solid;
            this.TopLineVisible = true;
            this.TopLineWidth = 1;

        }

        /// <summary>
        /// Runs the base copy constructor with the same source first, then copies the combined
        /// group and all four sides value by value: twenty style values in all.
        /// </summary>
        internal RectangleElement(RectangleElement rectangleElement)
            : base(rectangleElement)
        {
            this.LineColor = rectangleElement.LineColor;
            this.LineKind = rectangleElement.LineKind;
            this.LineVisible = rectangleElement.LineVisible;
            this.LineWidth = rectangleElement.LineWidth;

            this.LeftLineColor = rectangleElement.LeftLineColor;
            this.LeftLineKind = rectangleElement.LeftLineKind;
            this.LeftLineVisible = rectangleElement.LeftLineVisible;
            this.LeftLineWidth = rectangleElement.LeftLineWidth;

            this.TopLineColor = rectangleElement.TopLineColor;
            this.TopLineKind = rectangleElement.TopLineKind;
            this.TopLineVisible = rectangleElement.TopLineVisible;
            this.TopLineWidth = rectangleElement.TopLineWidth;

            this.RightLineColor = rectangleElement.RightLineColor;
            this.RightLineKind = rectangleElement.RightLineKind;
            this.RightLineVisible = rectangleElement.RightLineVisible;
            this.RightLineWidth = rectangleElement.RightLineWidth;

            this.BottomLineColor = rectangleElement.BottomLineColor;
            this.BottomLineKind = rectangleElement.BottomLineKind;
            this.BottomLineVisible = rectangleElement.BottomLineVisible;
            this.BottomLineWidth = rectangleElement.BottomLineWidth;

        }

        #region

        #region 左边边

        /// <summary>
        /// 获取或设置是否可见。
        /// </summary>
        [DefaultValue(true)]
        public bool LeftLineVisible { get; set; }

        /// <summary>
        /// 获取或设置宽度。
        /// </summary>
        [DefaultValue(1)]
        public int LeftLineWidth { get; set; }

        /// <summary>
        /// 获取或设置类型。
        /// </summary>
        [DefaultValue(LineKind.Solid)]
        public LineKind LeftLineKind { get; set; }

        /// <summary>
        /// 获取或设置颜色。
        /// </summary>
        [DefaultValue("#FF000000")]
        public string LeftLineColor { get; set; }

        #endregion

        #region 上边

        /// <summary>
        /// 获取或设置是否可见。
        /// </summary>
        [DefaultValue(true)]
        public bool TopLineVisible { get; set; }

        /// <summary>
        /// 获取或设置宽度。
        /// </summary>
        [DefaultValue(1)]
        public int TopLineWidth { get; set; }

        /// <summary>
        /// 获取或设置类型。
        /// </summary>
        [DefaultValue(LineKind.Solid)]
        public LineKind TopLineKind { get; set; }

        /// <summary>
        /// 获取或设置颜色。
        /// </summary>
        [DefaultValue("#FF000000")]
        public string TopLineColor { get; set; }

        #endregion

        #region 右边

        /// <summary>
        /// 获取或设置是否可见。
        /// </summary>
        [DefaultValue(true)]
        public bool RightLineVisible { get; set; }

        /// <summary>
        /// 获取或设置宽度。
        /// </summary>
        [DefaultValue(1)]
        public int RightLineWidth { get; set; }

        /// <summary>
        /// 获取或设置类型。
        /// </summary>
        [DefaultValue(LineKind.Solid)]
        public LineKind RightLineKind { get; set; }

        /// <summary>
        /// 获取或设置颜色。
        /// </summary>
        [DefaultValue("#FF000000")]
        public string RightLineColor { get; set; }

        #endregion

        #region 下边

        /// <summary>
        /// 获取或设置是否可见。
        /// </summary>
        [DefaultValue(true)]
        public bool BottomLineVisible { get; set; }

        /// <summary>
        /// 获取或设置宽度。
        /// </summary>
        [DefaultValue(1)]
        public int BottomLineWidth { get; set; }

        /// <summary>
        /// 获取或设置类型。
        /// </summary>
        [DefaultValue(LineKind.Solid)]
        public LineKind BottomLineKind { get; set; }

        /// <summary>
        /// Only the four per-side colours take part in GetEqualColor; the combined LineColor is
        /// never part of the IsEqualBorder test.
        /// </summary>
        [DefaultValue("#FF000000")]
        public string BottomLineColor { get; set; }

        #endregion
        #endregion

        #region 全部赋值

        /// <summary>
        /// 获取或设置是否可见。
        /// </summary>
        [DefaultValue(true)]
        public bool LineVisible { get; set; }

        /// <summary>
        /// 获取或设置宽度。
        /// </summary>
        [DefaultValue(1)]
        public int LineWidth { get; set; }

        /// <summary>
        /// 获取或设置类型。
        /// </summary>
        [DefaultValue(LineKind.Solid)]
        public LineKind LineKind { get; set; }

        /// <summary>
        /// 获取或设置颜色。
        /// </summary>
        [DefaultValue("#FF000000")]
        public string LineColor { get; set; }

        #endregion

        /// <summary>
        /// 获取一组边框是否统一。
        /// </summary>
        internal bool IsEqualBorder
        {
            get
            {
                // The checks run in the order visibility, colour, kind, width and stop at the
                // first mismatch, comparing only the four sides and never the combined Line*
                // group. Example: a top width of 2 with the other sides at 1 passes the first
                // three checks and fails on width.
                if (!GetEqualVisible()) return false;
                if (!GetEqualColor()) return false;
                if (!GetEqualKind()) return false;
                if (!GetEqualWidth()) return false;
                else return true;
            }
        }

        /// <summary>
        /// Returns the field set by CreateControl, so it is null until CreateControl has been
        /// called on this instance.
        /// </summary>
        internal RectangleControl RectangleConrtol
        {
            get
            {
                return this.rectangleConrtol;
            }
        }

        internal override ReportElement Clone()
        {
            return new RectangleElement(this);
        }

        internal override ReportControl CreateControl()
        {
            // The same new control goes into the field and into the inherited ReportControl, and
            // each call replaces both with a fresh control.
            this.rectangleConrtol = new RectangleControl(this);
            ReportControl = this.rectangleConrtol;
            return this.rectangleConrtol;
        }

        private bool GetEqualVisible()
        {
            // Every side is compared with the top side; because equality of bools is transitive,
            // three comparisons decide whether all four agree.
            if (this.TopLineVisible != this.RightLineVisible) return false;
            if (this.TopLineVisible != this.BottomLineVisible) return false;
            if (this.TopLineVisible != this.LeftLineVisible) return false;
            else return true;
        }

        private bool GetEqualColor()
        {
            // Colours are compared with string !=, which is ordinal and case-sensitive, so "#abc"
            // and "#ABC" count as different, while two null colours count as equal.
            if (this.TopLineColor != this.RightLineColor) return false;
            if (this.TopLineColor != this.BottomLineColor) return false;
            if (this.TopLineColor != this.LeftLineColor) return false;
            else return true;
        }

        private bool GetEqualKind()
        {
            if (this.TopLineKind != this.RightLineKind) return false;
            if (this.TopLineKind != this.BottomLineKind) return false;
            if (this.TopLineKind != this.LeftLineKind) return false;
            else return true;
        }

        private bool GetEqualWidth()
        {
            if (this.TopLineWidth != this.RightLineWidth) return false;
            if (this.TopLineWidth != this.BottomLineWidth) return false;
            if (this.TopLineWidth != this.LeftLineWidth) return false;
            else return true;
        }

        internal override void Render(Device device)
        {
            // All border drawing happens between BeginRenderControl and EndRenderControl on the
            // same device.
            device.BeginRenderControl();
            this.RenderBorder(device);
            device.EndRenderControl();
        }

        /// <summary>
        /// Sides that differ are drawn one by one, each with its own style; sides that all match
        /// are drawn together with their shared settings.
        /// </summary>
        private void RenderBorder(Device device)
        {
            // A single differing style value sends drawing down the per-side path. For example, a
            // hidden top with three visible sides fails the visibility check, and only the left,
            // right and bottom sides are drawn, leaving the outline open.
            if (!IsEqualBorder)
            {
                #region
                // 左边
                if (this.LeftLineVisible)
                {
                    // The style is set again before every side because the side drawn before it
                    // may have left a different width, kind or colour on the device.
                    device.SetLineStyle(this.LeftLineWidth, this.LeftLineKind, this.LeftLineColor);
                    // The left side runs from the top-left corner (X, Y) down to (X, Y + Height);
                    // every coordinate goes through MMToXPixie or MMToYPixie before reaching
                    // MoveTo and LineTo.
                    device.MoveTo(device.MMToXPixie(this.X), device.MMToYPixie(this.Y));
                    device.LineTo(device.MMToXPixie(this.X), device.MMToYPixie(this.Y + this.Height));
                }

                // 上边
                if (this.TopLineVisible)
                {
                    device.SetLineStyle(this.TopLineWidth, this.TopLineKind, this.TopLineColor);
                    device.MoveTo(device.MMToXPixie(this.X), device.MMToYPixie(this.Y));
                    device.LineTo(device.MMToXPixie(this.X + Width), device.MMToYPixie(this.Y));
                }

                // 右边
                if (this.RightLineVisible)
                {
                    device.SetLineStyle(this.RightLineWidth, this.RightLineKind, this.RightLineColor);
                    // The right side uses x = X + Width at both ends, e.g. 50 for the defaults.
                    device.MoveTo(device.MMToXPixie(this.X + Width), device.MMToYPixie(this.Y));
                    device.LineTo(device.MMToXPixie(this.X + Width), device.MMToYPixie(this.Y + this.Height));
                }

                // 下边
                if (this.BottomLineVisible)
                {
                    device.SetLineStyle(this.BottomLineWidth, this.BottomLineKind, this.BottomLineColor);
                    // The bottom side is drawn right to left, from (X + Width, Y + Height) back to
                    // (X, Y + Height).
                    device.MoveTo(device.MMToXPixie(this.X + Width), device.MMToYPixie(this.Y + this.Height));
                    device.LineTo(device.MMToXPixie(this.X), device.MMToYPixie(this.Y + this.Height));
                }
                #endregion

            }
            else
            {
                // 如果四个边框颜色，宽度，类型，相同
                if (LineVisible && this.TopLineVisible)
                {
                    // Render overwrites the stored LineWidth with the top width, which all sides
                    // share here; kind and colour also come from the top side.
                    LineWidth = TopLineWidth;
                    // This branch draws only when LineVisible is true and the sides are visible.
                    // With LineVisible false, nothing is drawn even though all four sides are
                    // visible. When all four sides are hidden, the top side is hidden too, so
                    // nothing is drawn either.
                    device.SetLineStyle(this.LineWidth, this.TopLineKind, this.TopLineColor);
                    // The four segments follow the per-side branch's paths in the same order
                    // (left, top, right, bottom), each starting with its own MoveTo under the
                    // single style set above.
                    device.MoveTo(device.MMToXPixie(this.X), device.MMToYPixie(this.Y));
                    device.LineTo(device.MMToXPixie(this.X), device.MMToYPixie(this.Y + this.Height));
                    device.MoveTo(device.MMToXPixie(this.X), device.MMToYPixie(this.Y));
                    device.LineTo(device.MMToXPixie(this.X + Width), device.MMToYPixie(this.Y));
                    device.MoveTo(device.MMToXPixie(this.X + Width), device.MMToYPixie(this.Y));
                    device.LineTo(device.MMToXPixie(this.X + Width), device.MMToYPixie(this.Y + this.Height));
                    device.MoveTo(device.MMToXPixie(this.X + Width), device.MMToYPixie(this.Y + this.Height));
                    device.LineTo(device.MMToXPixie(this.X), device.MMToYPixie(this.Y + this.Height));
                }
            }
        }
    }

}

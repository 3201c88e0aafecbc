/*
 * Defines a report element that draws a triangle outline: the apex sits at the top centre of its
 * box and the base runs along the bottom edge. Each of the three sides has its own visibility,
 * width, line kind and colour. The combined LineVisible, LineWidth, LineKind and LineColor
 * properties store nothing themselves; their setters write all three sides, and their getters
 * return the shared value, or a fallback when the sides differ. Render wraps RenderBorder in
 * BeginRenderControl and EndRenderControl, and RenderBorder picks per-side or shared-style drawing
 * from IsEqualBorder. Clone uses the copy constructor, and CreateControl builds a TriangleControl
 * kept in a field and in ReportControl.
 */
namespace Galbenia.Report.Elements
{
    using System;
    using System.Xml.Serialization;
    using Galbenia.Report.Devices;
    using Galbenia.Serialization.Xml;
    using Galbenia.Report.Controls;

    /// <summary>
    /// 三角形元素。 
    /// </summary>
    public class TriangleElement : BandElement
    {
        /// <summary>
        /// Set by CreateControl; it is null before that, and the copy constructor does not copy it.
        /// </summary>
        private TriangleControl triangleControl;

        /// <summary>
        /// 初始化 <see cref="TriangleElement"/> 类的新实例。
        /// </summary>
        public TriangleElement()
        {
            // 设置默认值。
            this.X = 20;
            // The defaults put the apex at (30, 0) and the base corners at (20, 20) and (40, 20),
            // because the apex x is X + Width / 2.
            this.Y = 0;
            this.Width = 20;
            this.Height = 20;

            // These combined setters already write all three sides, so the per-side assignments
            // below set the same values a second time.
            this.LineColor = DefaultTextColor;
            this.LineKind = Elements.LineKind.Solid;
            this.LineVisible = true;
            this.LineWidth = 1;

            this.FirstLineColor = DefaultTextColor;
            this.FirstLineKind = Elements.LineKind.Solid;
            this.FirstLineVisible = true;
            this.FirstLineWidth = 1;

            this.SecondLineColor = DefaultTextColor;
            this.SecondLineKind = Elements.LineKind.Solid;
            this.SecondLineVisible = true;
            this.SecondLineWidth = 1;

            this.ThirdLineColor = DefaultTextColor;
            this.ThirdLineKind = Elements.LineKind.Solid;
            this.ThirdLineVisible = true;
            this.ThirdLineWidth = 1;

        }

        internal TriangleElement(TriangleElement triangleElement)
            : base(triangleElement)
        {
            // The combined setters write all three sides from the source's combined getters, so
            // mixed source widths 1, 2, 3 read as 0 and write 0 to every side. The per-side copies
            // that follow then restore the real values, which is why they must stay after these
            // lines.
            this.LineColor = triangleElement.LineColor;
            this.LineKind = triangleElement.LineKind;
            this.LineVisible = triangleElement.LineVisible;
            this.LineWidth = triangleElement.LineWidth;

            this.FirstLineColor = triangleElement.FirstLineColor;
            this.FirstLineKind = triangleElement.FirstLineKind;
            this.FirstLineVisible = triangleElement.FirstLineVisible;
            this.FirstLineWidth = triangleElement.FirstLineWidth;

            this.SecondLineColor = triangleElement.SecondLineColor;
            this.SecondLineKind = triangleElement.SecondLineKind;
            this.SecondLineVisible = triangleElement.SecondLineVisible;
            this.SecondLineWidth = triangleElement.SecondLineWidth;

            this.ThirdLineColor = triangleElement.ThirdLineColor;
            this.ThirdLineKind = triangleElement.ThirdLineKind;
            this.ThirdLineVisible = triangleElement.ThirdLineVisible;
            this.ThirdLineWidth = triangleElement.ThirdLineWidth;

        }

        #region 第一边

        /// <summary>
        /// 获取或设置是否可见。
        /// </summary>
        [DefaultValue(true)]
        public bool FirstLineVisible { get; set; }

        /// <summary>
        /// 获取或设置宽度。
        /// </summary>
        [DefaultValue(1)]
        public int FirstLineWidth { get; set; }

        /// <summary>
        /// 获取或设置类型。
        /// </summary>
        [DefaultValue(LineKind.Solid)]
        public LineKind FirstLineKind { get; set; }

        /// <summary>
        /// 获取或设置颜色。
        /// </summary>
        [DefaultValue("#FF000000")]
        public string FirstLineColor { get; set; }

        #endregion

        #region 第二边

        /// <summary>
        /// 获取或设置是否可见。
        /// </summary>
        [DefaultValue(true)]
        public bool SecondLineVisible { get; set; }

        /// <summary>
        /// 获取或设置宽度。
        /// </summary>
        [DefaultValue(1)]
        public int SecondLineWidth { get; set; }

        /// <summary>
        /// 获取或设置类型。
        /// </summary>
        [DefaultValue(LineKind.Solid)]
        public LineKind SecondLineKind { get; set; }

        /// <summary>
        /// 获取或设置颜色。
        /// </summary>
        [DefaultValue("#FF000000")]
        public string SecondLineColor { get; set; }

        #endregion

        #region 第三边

        /// <summary>
        /// 获取或设置是否可见。
        /// </summary>
        [DefaultValue(true)]
        public bool ThirdLineVisible { get; set; }

        /// <summary>
        /// 获取或设置宽度。
        /// </summary>
        [DefaultValue(1)]
        public int ThirdLineWidth { get; set; }

        /// <summary>
        /// 获取或设置类型。
        /// </summary>
        [DefaultValue(LineKind.Solid)]
        public LineKind ThirdLineKind { get; set; }

        /// <summary>
        /// 获取或设置颜色。
        /// </summary>
        [DefaultValue("#FF000000")]
        public string ThirdLineColor { get; set; }

        #endregion

        /// <summary>
        /// 获取或设置一组边框是否统一。
        /// </summary>
        internal bool IsEqualBorder
        {
            get
            {
                // Compares width, kind, colour and visibility of the three sides in that order and
                // returns false at the first group that differs; e.g. widths 1, 1, 2 fail at once
                // without the colours being looked at.
                if (!IsEquals(this.FirstLineWidth, this.SecondLineWidth, this.ThirdLineWidth))
                {
                    return false;
                }
                else if (!IsEquals(this.FirstLineKind, this.SecondLineKind, this.ThirdLineKind))
                {
                    return false;
                }
                else if (!IsEquals(this.FirstLineColor, this.SecondLineColor, this.ThirdLineColor))
                {
                    return false;
                }
                else if (!IsEquals(this.FirstLineVisible, this.SecondLineVisible, this.ThirdLineVisible))
                {
                    return false;
                }
                else return true;
            }
            set
            {
            }

        }

        /// <summary>
        /// 获取或设置边线是否被全部赋值。
        /// </summary>
        internal bool LineVisible
        {
            get
            {
                // Reads true only when all three sides are visible; mixed visibility reads as
                // false, the same as all sides hidden.
                if (!IsEquals(this.FirstLineVisible, this.SecondLineVisible, this.ThirdLineVisible))
                {
                    return false;
                }
                return FirstLineVisible;
            }
            set
            {
                // Setting the combined value overwrites every side and discards any per-side
                // difference.
                this.FirstLineVisible = value;
                this.SecondLineVisible = value;
                this.ThirdLineVisible = value;
            }
        }

        /// <summary>
        /// 获取或设置边线宽度。
        /// </summary>
        public int LineWidth
        {
            get
            {
                // Mixed widths read as 0 (e.g. 1, 2, 1 gives 0); matching widths return the first
                // side's value.
                if (!IsEquals(this.FirstLineWidth, this.SecondLineWidth, this.ThirdLineWidth))
                {
                    return 0;
                }
                return this.FirstLineWidth;
            }
            set
            {
                this.FirstLineWidth = value;
                this.SecondLineWidth = value;
                this.ThirdLineWidth = value;
            }
        }

        /// <summary>
        /// 获取或设置边线类型。
        /// </summary>
        internal LineKind LineKind
        {
            get
            {
                // When the kinds differ the getter reports Solid, so reading Solid does not prove
                // that every side is solid.
                if (!IsEquals(this.FirstLineKind, this.SecondLineKind, this.ThirdLineKind))
                {
                    return LineKind.Solid;
                }
                return this.FirstLineKind;
            }
            set
            {
                this.FirstLineKind = value;
                this.SecondLineKind = value;
                this.ThirdLineKind = value;
            }
        }

        /// <summary>
        /// 获取或设置边线颜色。
        /// </summary>
        internal string LineColor
        {
            get
            {
                // Mixed colours read as string.Empty; matching colours return the first side's
                // string.
                if (!IsEquals(this.FirstLineColor, this.SecondLineColor, this.ThirdLineColor))
                {
                    return string.Empty;
                }
                return this.FirstLineColor;
            }
            set
            {
                this.FirstLineColor = value;
                this.SecondLineColor = value;
                this.ThirdLineColor = value;
            }
        }

        /// <summary>
        /// Returns the current report control as a rectangle control, or null when it is not one.
        /// </summary>
        internal RectangleControl RectangleConrtol
        {
            get
            {
                return this.ReportControl as RectangleControl;
            }
        }

        /// <summary>
        /// Both comparisons call Equals on t1, so t1 must not be null; for strings this is an
        /// ordinal, case-sensitive comparison.
        /// </summary>
        private static bool IsEquals<T>(T t1, T t2, T t3)
        {
            if (!t1.Equals(t2))
            {
                return false;
            }
            else if (!t1.Equals(t3))
            {
                return false;
            }
            return true;
        }

        internal override ReportElement Clone()
        {
            return new TriangleElement(this);
        }

        internal override ReportControl CreateControl()
        {
            // The new control replaces any earlier one in both the field and ReportControl.
            this.triangleControl = new TriangleControl(this);
            ReportControl = this.triangleControl;
            return this.triangleControl;
        }

        internal override void Render(Device device)
        {
            // All drawing for the triangle happens between BeginRenderControl and EndRenderControl
            // on the same device.
            device.BeginRenderControl();
            this.RenderBorder(device);
            device.EndRenderControl();
        }

        private void RenderBorder(Device device)
        {
            // Dividing by 2.0 keeps the half width fractional, so a width of 25 at X 0 puts the
            // apex at 12.5. middelWidth - Width / 2.0 is X and middelWidth + Width / 2.0 is X +
            // Width.
            double middelWidth = this.X + this.Width / 2.0;

            if (!IsEqualBorder)
            {
                #region

                // 第一条线
                if (this.FirstLineVisible)
                {
                    // The first side runs from the apex down to the bottom-left corner; the style
                    // is set before every side because the sides may differ.
                    device.SetLineStyle(this.FirstLineWidth, this.FirstLineKind, this.FirstLineColor);
                    device.MoveTo(device.MMToXPixie(middelWidth), device.MMToYPixie(this.Y));
                    device.LineTo(device.MMToXPixie(middelWidth - Width / 2.0), device.MMToYPixie(this.Y + this.Height));
                }

                // 第二条线
                if (this.SecondLineVisible)
                {
                    device.SetLineStyle(this.SecondLineWidth, this.SecondLineKind, this.SecondLineColor);
                    // The second side is the base, drawn left to right along Y + Height.
                    device.MoveTo(device.MMToXPixie(middelWidth - Width / 2.0), device.MMToYPixie(this.Y + this.Height));
                    device.LineTo(device.MMToXPixie(middelWidth + Width / 2.0), device.MMToYPixie(this.Y + this.Height));
                }

                // 第三条线
                if (this.ThirdLineVisible)
                {
                    device.SetLineStyle(this.ThirdLineWidth, this.ThirdLineKind, this.ThirdLineColor);
                    // The third side runs from the bottom-right corner back to the apex and closes
                    // the outline.
                    device.MoveTo(device.MMToXPixie(middelWidth + Width / 2.0), device.MMToYPixie(this.Y + this.Height));
                    device.LineTo(device.MMToXPixie(middelWidth), device.MMToYPixie(this.Y));
                }

                #endregion

            }
            else
            {
                // 如果三条边的颜色，宽度，类型，相同
                if (LineVisible)
                {
                    // All three sides match here, so the combined getters return the first side's
                    // real values rather than the 0, Solid or empty fallbacks; nothing is drawn
                    // when the shared visibility is false.
                    device.SetLineStyle(this.LineWidth, this.LineKind, this.LineColor);

                    // These are the same three segments as in the per-side branch, drawn in the
                    // same order under one style.
                    device.MoveTo(device.MMToXPixie(middelWidth), device.MMToYPixie(this.Y));
                    device.LineTo(device.MMToXPixie(middelWidth - Width / 2.0), device.MMToYPixie(this.Y + this.Height));

                    device.MoveTo(device.MMToXPixie(middelWidth - Width / 2.0), device.MMToYPixie(this.Y + this.Height));
                    device.LineTo(device.MMToXPixie(middelWidth + Width / 2.0), device.MMToYPixie(this.Y + this.Height));

                    device.MoveTo(device.MMToXPixie(middelWidth + Width / 2.0), device.MMToYPixie(this.Y + this.Height));
                    device.LineTo(device.MMToXPixie(middelWidth), device.MMToYPixie(this.Y));
                }
            }
        }
    }

}

/*
 * Describes a visual skin as plain data: fonts, colors and a button height for forms, buttons,
 * data grids, the status bar and focused edit fields. A color is either one solid color string or
 * a linear gradient built from offset and color stops. Every type offers Clone.
 * SkinConfigData.Clone calls down through SkinColor, SkinGradientStopCollection and
 * SkinGradientStop, so the copy holds new font, color and stop objects. Strings are shared, since
 * they are immutable.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using Galbenia.Common;

namespace Galbenia.Windows.Common
{
    public sealed class SkinFont
    {
        public string FontName { get; set; }
        public double FontSize { get; set; }
        public bool BoldFont { get; set; }
        public bool ItalicFont { get; set; }
        public bool UnderlineFont { get; set; }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>
        /// Two fonts are equal when all five properties match. FontName is compared by string value
        /// and FontSize by exact double comparison, so 12.0 and 12.000001 are different fonts.
        /// </summary>
        public override bool Equals(object obj)
        {
            SkinFont font = obj as SkinFont;
            if(font == null) return false;

            return this.FontName == font.FontName
                && this.FontSize == font.FontSize
                && this.BoldFont == font.BoldFont
                && this.ItalicFont == font.ItalicFont
                && this.UnderlineFont == font.UnderlineFont;
        }

        public SkinFont Clone()
        {
            return new SkinFont
            {
                FontName = this.FontName,
                FontSize = this.FontSize,
                BoldFont = this.BoldFont,
                ItalicFont = this.ItalicFont,
                UnderlineFont = this.UnderlineFont,
            };
        }
    }

    public sealed class SkinColor
    {
        public ColorKind ColorKind { get; set; }
        public string SolidColor { get; set; }
        public SkinGradientStopCollection LinearGradient { get; set; }

        public SkinColor Clone()
        {
            SkinColor q = new SkinColor();
            q.ColorKind = this.ColorKind;
            q.SolidColor = SolidColor;
            // A null gradient stays null in the copy rather than becoming an empty collection.
            if (LinearGradient != null) q.LinearGradient = LinearGradient.Clone();
            return q;
        }

        public bool IsSolidColor
        {
            get
            {
                // This is true for ColorKind.Solid. It is also true for any other kind whose
                // gradient is null or has no stops, so a gradient kind with an empty stop list is
                // read through SolidColor instead.
                return this.ColorKind == ColorKind.Solid || this.LinearGradient == null || this.LinearGradient.Count == 0;
            }
        }

        public bool IsDefaultColor
        {
            get
            {
                // A color counts as default when it resolves to solid and its SolidColor string is
                // null or empty. This includes a gradient kind with no stops and no color string.
                return IsSolidColor && string.IsNullOrEmpty(this.SolidColor);
            }
        }
    }

    public sealed class SkinGradientStop
    {
        public string Color { get; set; }
        public double Offset { get; set; }

        public SkinGradientStop Clone()
        {
            return new SkinGradientStop { Color = this.Color, Offset = this.Offset };
        }
    }

    /// <summary>
    /// Ordered list of stops. Clone copies each stop in order, so the copy can be edited without
    /// touching the source stops.
    /// </summary>
    public sealed class SkinGradientStopCollection : List<SkinGradientStop>
    {
        public SkinGradientStopCollection Clone()
        {
            SkinGradientStopCollection q = new SkinGradientStopCollection();
            foreach (SkinGradientStop item in this)
            {
                SkinGradientStop w = item.Clone();
                q.Add(w);
            }
            return q;
        }
    }

    public sealed class SkinConfigData
    {
        public SkinFont FormFont { get; set; }
        public SkinColor FormBackColor { get; set; }

        public SkinFont ButtonFont { get; set; }
        public double ButtonHeight { get; set; }
        public SkinColor ButtonNormalBackColor { get; set; }
        public SkinColor ButtonHoverBackColor { get; set; }

        public SkinColor DataGridHeaderNormalBackColor { get; set; }
        public SkinFont DataGridHeaderFont { get; set; }
        public SkinColor DataGridBackColor { get; set; }
        public SkinColor DataGridDarkRowBackColor { get; set; }
        public SkinColor DataGridNormalRowBackColor { get; set; }
        public SkinFont DataGridFont { get; set; }
        public SkinColor DataGridSelectedRowBackColor { get; set; }
        public SkinColor DataGridSelectedRowFontColor { get; set; }
        public SkinColor DataGridFooterNormalBackColor { get; set; }
        public SkinFont DataGridFooterFont { get; set; }

        public SkinColor StatusBarBackColor { get; set; }
        public SkinColor EditFocusBackColor { get; set; }

        /// <summary>
        /// Every section is deep-copied. Only DataGridSelectedRowFontColor may be null here. Each
        /// other font and color member is cloned directly, so a null one raises
        /// NullReferenceException. ButtonHeight is copied as a value.
        /// </summary>
        public SkinConfigData Clone()
        {
            return new SkinConfigData
            {
                FormFont = FormFont.Clone(),
                FormBackColor = FormBackColor.Clone(),
                DataGridHeaderNormalBackColor = DataGridHeaderNormalBackColor.Clone(),
                DataGridHeaderFont = DataGridHeaderFont.Clone(),
                DataGridBackColor = DataGridBackColor.Clone(),
                DataGridDarkRowBackColor = DataGridDarkRowBackColor.Clone(),
                DataGridNormalRowBackColor = DataGridNormalRowBackColor.Clone(),
                DataGridFont = DataGridFont.Clone(),
                DataGridSelectedRowBackColor = DataGridSelectedRowBackColor.Clone(),
                DataGridSelectedRowFontColor = DataGridSelectedRowFontColor == null ? null : DataGridSelectedRowFontColor.Clone(),
                DataGridFooterNormalBackColor = DataGridFooterNormalBackColor.Clone(),
                DataGridFooterFont = DataGridFooterFont.Clone(),
                StatusBarBackColor = StatusBarBackColor.Clone(),
                EditFocusBackColor = EditFocusBackColor.Clone(),
                ButtonFont = ButtonFont.Clone(),
                ButtonHeight = ButtonHeight,
                ButtonNormalBackColor = ButtonNormalBackColor.Clone(),
                ButtonHoverBackColor = ButtonHoverBackColor.Clone()
            };
        }
    }
}

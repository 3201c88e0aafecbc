/*
 * Built once from a skin configuration and read-only afterwards. A null configuration means the
 * default skin, and each font or the focus colour missing from it is taken from the default skin
 * individually. The colour is turned into a brush at construction, so every later reader gets the
 * same brush object.
 */
using System.Windows;
using System.Windows.Media;

namespace Galbenia.Windows.Common {
    /// <summary>
    /// 界面使用的皮肤配置：由 <see cref="SkinConfigData"/> 生成，颜色转换为画刷。
    /// 配置中没有的字体和颜色取默认皮肤的。
    /// </summary>
    public sealed class InternalSkinConfigData {
        private readonly SkinFont formFont;
        private readonly SkinFont dataGridFont;
        private readonly Brush editFocusBackColor;

        internal InternalSkinConfigData(SkinConfigData configData) {
            SkinConfigData defaultConfig = UISkin.DefaultSkinConfig;
            if (configData == null) {
                configData = defaultConfig;
            }
            // Fallback works per item, so a skin may set just one font.
            this.formFont = configData.FormFont ?? defaultConfig.FormFont;
            this.dataGridFont = configData.DataGridFont ?? defaultConfig.DataGridFont;
            this.editFocusBackColor = CreateBrush(configData.EditFocusBackColor ?? defaultConfig.EditFocusBackColor);
        }

        internal SkinFont FormFont {
            get { return formFont; }
        }

        internal SkinFont DataGridFont {
            get { return dataGridFont; }
        }

        /// <summary>
        /// 编辑框获得焦点时的背景；默认颜色时为 null，即用主题的样式。
        /// </summary>
        internal Brush EditFocusBackColor {
            get { return editFocusBackColor; }
        }

        internal SkinFont GetFont(TextBlockKind kind) {
            // Any kind other than GridCell gets the form font.
            return kind == TextBlockKind.GridCell ? dataGridFont : formFont;
        }

        /// <summary>
        /// 纯色转换为单色画刷，渐变色转换为自上而下的线性渐变画刷。
        /// </summary>
        private static Brush CreateBrush(SkinColor color) {
            if (color.IsDefaultColor) {
                return null;
            }
            if (color.IsSolidColor) {
                return ColorUtils.CreateSolidColorBrush(color.SolidColor);
            }
            LinearGradientBrush brush = new LinearGradientBrush();
            // Stops keep their list order and offsets; with start (0,0) and end (0,1), offset 0 is
            // the top edge and 1 the bottom.
            brush.StartPoint = new Point(0, 0);
            brush.EndPoint = new Point(0, 1);
            foreach (SkinGradientStop stop in color.LinearGradient) {
                brush.GradientStops.Add(new GradientStop { Color = ColorUtils.StrToColor(stop.Color), Offset = stop.Offset });
            }
            return brush;
        }
    }
}

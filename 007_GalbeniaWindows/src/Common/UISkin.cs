/*
 * Holds the interface's skin state: a lazily built default configuration, the current
 * configuration, and two caches derived from it, the converted InternalSkinConfigData and the
 * measured grid text height. Setting CurrentSkinConfig clears both caches, so the next read
 * rebuilds them from the new skin. Font helpers copy a skin font onto text blocks and controls.
 * Spacing helpers shrink default paddings as the font grows. ApplySkinConfig pushes converted
 * settings down a visual tree.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Galbenia.Windows.Controls.Primitives;

namespace Galbenia.Windows.Common {
    /// <summary>
    /// 界面皮肤：按皮肤配置设置文字的字体，并按字体大小设置编辑框、菜单等的留白。
    /// 留白按默认字体大小设计，字体每大 2，上下各少留 1，使控件高度不变。
    /// </summary>
    internal static class UISkin {
        /// <summary>
        /// 默认皮肤的字体大小
        /// </summary>
        private const double cDefaultFontSize = 12;
        /// <summary>
        /// Default spacings for the default font size; the vertical ones are shrunk by GetVSpace,
        /// while the horizontal ones are used as they are.
        /// </summary>
        private const double cTextEditHSpace = 2;
        private const double cTextEditVSpace = 2;
        /// <summary>
        /// The in-grid editor starts at 1 rather than 2, so its vertical padding reaches zero at
        /// font 14.
        /// </summary>
        private const double cInplaceTextEditVSpace = 1;
        private const double cMenuItemContentVSpace = 2;
        private const double cToggleButtonTextHSpace = 2;
        private const double cToggleButtonTextVSpace = 1;
        private const double cMDITabHeaderCaptionVSpace = 2;

        /// <summary>
        /// Created on first read of DefaultSkinConfig and not replaced afterwards.
        /// </summary>
        private static SkinConfigData defaultSkinConfig;
        /// <summary>
        /// Null means the default skin is in use.
        /// </summary>
        private static SkinConfigData currentSkinConfig;
        /// <summary>
        /// Caches rebuilt on demand; null means not yet built for the current skin.
        /// </summary>
        private static InternalSkinConfigData current;
        private static double? currentDataGridTextHeight;

        /// <summary>
        /// 默认皮肤：默认字体，颜色全部为默认（用主题的颜色）。
        /// </summary>
        internal static SkinConfigData DefaultSkinConfig {
            get {
                // Each font created here is a separate object, so changing one font does not alter
                // another.
                if (defaultSkinConfig == null) {
                    defaultSkinConfig = new SkinConfigData {
                        FormFont = CreateDefaultFont(),
                        FormBackColor = new SkinColor(),
                        ButtonFont = CreateDefaultFont(),
                        ButtonNormalBackColor = new SkinColor(),
                        ButtonHoverBackColor = new SkinColor(),
                        DataGridHeaderNormalBackColor = new SkinColor(),
                        DataGridHeaderFont = CreateDefaultFont(),
                        DataGridBackColor = new SkinColor(),
                        DataGridDarkRowBackColor = new SkinColor(),
                        DataGridNormalRowBackColor = new SkinColor(),
                        DataGridFont = CreateDefaultFont(),
                        DataGridSelectedRowBackColor = new SkinColor(),
                        DataGridSelectedRowFontColor = new SkinColor(),
                        DataGridFooterNormalBackColor = new SkinColor(),
                        DataGridFooterFont = CreateDefaultFont(),
                        StatusBarBackColor = new SkinColor(),
                        EditFocusBackColor = new SkinColor()
                    };
                }
                return defaultSkinConfig;
            }
        }

        private static SkinFont CreateDefaultFont() {
            // A new SkinFont on each call, with the client default family and size 12.
            return new SkinFont { FontName = ClientSettings.DefaultFontFamily, FontSize = cDefaultFontSize };
        }

        /// <summary>
        /// 当前皮肤；没有设置（或设置为 null）时为默认皮肤。
        /// </summary>
        internal static SkinConfigData CurrentSkinConfig {
            get {
                // Reading never returns null.
                return currentSkinConfig ?? DefaultSkinConfig;
            }
            set {
                currentSkinConfig = value;
                // Both caches are dropped, so the next reads convert and measure the new skin.
                current = null;
                currentDataGridTextHeight = null;
            }
        }

        /// <summary>
        /// 当前皮肤转换后的配置，皮肤改变后重新生成。
        /// </summary>
        internal static InternalSkinConfigData Current {
            get {
                if (current == null) {
                    // Built from CurrentSkinConfig, which falls back to the default skin.
                    current = new InternalSkinConfigData(CurrentSkinConfig);
                }
                return current;
            }
        }

        /// <summary>
        /// 当前表格字体一行文字的高度。
        /// </summary>
        internal static double CurrentDataGridTextHeight {
            get {
                if (currentDataGridTextHeight == null) {
                    // A single full-width character measured with unbounded space gives one line's
                    // height in the grid font; the result is cached until the skin changes.
                    TextBlock textBlock = new TextBlock();
                    InitTextBlockFontFull(textBlock, TextBlockKind.GridCell);
                    textBlock.Text = "国";
                    textBlock.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
                    currentDataGridTextHeight = textBlock.DesiredSize.Height;
                }
                // The value is set above when missing, so .Value cannot throw here.
                return currentDataGridTextHeight.Value;
            }
        }

        #region 字体

        internal static void InitFormTextBlockFont(TextBlock textBlock) {
            InitFormTextBlockFont(textBlock, Current);
        }

        /// <summary>
        /// 窗体字体的字型、大小、粗体和斜体；textBlock 为 null 时不做什么。
        /// </summary>
        internal static void InitFormTextBlockFont(TextBlock textBlock, InternalSkinConfigData skinConfig) {
            // Underline is left as the text block already has it.
            InitTextBlockFont(textBlock, skinConfig.FormFont, false);
        }

        internal static void InitFormTextBlockFontFull(TextBlock textBlock) {
            InitTextBlockFontFull(textBlock, TextBlockKind.Form);
        }

        internal static void InitTextBlockFontFull(TextBlock textBlock, TextBlockKind kind) {
            InitTextBlockFontFull(textBlock, kind, Current);
        }

        /// <summary>
        /// 同 InitFormTextBlockFont，字体按 kind 选取，并且带下划线。
        /// </summary>
        internal static void InitTextBlockFontFull(TextBlock textBlock, TextBlockKind kind, InternalSkinConfigData skinConfig) {
            InitTextBlockFont(textBlock, skinConfig.GetFont(kind), true);
        }

        /// <summary>
        /// 控件的文字用窗体字体（控件没有下划线）。
        /// </summary>
        internal static void InitFormFont(Control control) {
            SkinFont font = Current.FormFont;
            if (!string.IsNullOrEmpty(font.FontName)) {
                control.FontFamily = new FontFamily(font.FontName);
            }
            control.FontSize = GetFontSize(font);
            // Bold and italic are always set, so a non-bold skin clears bold that was set earlier.
            control.FontWeight = font.BoldFont ? FontWeights.Bold : FontWeights.Normal;
            control.FontStyle = font.ItalicFont ? FontStyles.Italic : FontStyles.Normal;
        }

        private static void InitTextBlockFont(TextBlock textBlock, SkinFont font, bool full) {
            if (textBlock == null) {
                return;
            }
            // An empty font name keeps the font family the text block already has.
            if (!string.IsNullOrEmpty(font.FontName)) {
                textBlock.FontFamily = new FontFamily(font.FontName);
            }
            textBlock.FontSize = GetFontSize(font);
            textBlock.FontWeight = font.BoldFont ? FontWeights.Bold : FontWeights.Normal;
            textBlock.FontStyle = font.ItalicFont ? FontStyles.Italic : FontStyles.Normal;
            if (full) {
                // Underline is removed when the font has none, since null means no decorations.
                textBlock.TextDecorations = font.UnderlineFont ? TextDecorations.Underline : null;
            }
        }

        /// <summary>
        /// 没有设置大小（0 或负数）的字体用默认大小。
        /// </summary>
        private static double GetFontSize(SkinFont font) {
            // Example: size 0 or -3 gives 12; 14 stays 14.
            return font.FontSize > 0 ? font.FontSize : cDefaultFontSize;
        }

        #endregion

        #region 留白

        /// <summary>
        /// 按字体大小调整默认的上下留白，不小于 0。例：默认留白 2，字体 14 时为 1，16 以上为 0。
        /// </summary>
        private static double GetVSpace(double defaultSpace, SkinFont font) {
            // Example: default space 2 with font 10 gives 2 - (10 - 12) / 2 = 3, so smaller fonts
            // get more space.
            return Math.Max(0, defaultSpace - (GetFontSize(font) - cDefaultFontSize) / 2);
        }

        /// <summary>
        /// 编辑框内文字与边框之间的留白，按窗体字体。
        /// </summary>
        internal static void InitInnerTextEditPadding(Control control) {
            double vSpace = GetVSpace(cTextEditVSpace, Current.FormFont);
            // Left and right stay fixed at 2; only top and bottom follow the font.
            control.Padding = new Thickness(cTextEditHSpace, vSpace, cTextEditHSpace, vSpace);
        }

        /// <summary>
        /// 表格单元格中编辑框的留白，按表格字体。
        /// </summary>
        internal static void InitInplaceTextEditPadding(Control control) {
            // Uses the grid font with a default of 1: grid font 14 gives 1 - 1 = 0.
            double vSpace = GetVSpace(cInplaceTextEditVSpace, Current.DataGridFont);
            control.Padding = new Thickness(cTextEditHSpace, vSpace, cTextEditHSpace, vSpace);
        }

        /// <summary>
        /// 菜单项文字的上下留白；左右留白保持模板的。
        /// </summary>
        internal static void InitMenuItemContentPadding(ContentControl content) {
            double vSpace = GetVSpace(cMenuItemContentVSpace, Current.FormFont);
            Thickness padding = content.Padding;
            content.Padding = new Thickness(padding.Left, vSpace, padding.Right, vSpace);
        }

        /// <summary>
        /// 复选框、单选框的文字与选择框之间的距离。
        /// </summary>
        internal static void InitToggleButtonTextMargin(TextBlock textBlock) {
            double vSpace = GetVSpace(cToggleButtonTextVSpace, Current.FormFont);
            // Right and bottom margins are zero; the top takes the vertical space.
            textBlock.Margin = new Thickness(cToggleButtonTextHSpace, vSpace, 0, 0);
        }

        /// <summary>
        /// MDI 标签页标题文字的上边距，按窗体字体。
        /// </summary>
        internal static double GetMDITabHeaderCaptionMarginTop() {
            // Example: form font 12 gives 2, and font 13 gives 1.5.
            return GetVSpace(cMDITabHeaderCaptionVSpace, Current.FormFont);
        }

        #endregion

        #region 应用皮肤

        /// <summary>
        /// 把皮肤应用到 element 及其可视树中的所有元素：支持皮肤的控件和布局组的标题。
        /// </summary>
        internal static void ApplySkinConfig(DependencyObject element, InternalSkinConfigData skinConfig) {
            // Both checks run independently, so an element can be a skin-aware control and a
            // layout group at once.
            IControlApplySkinConfig control = element as IControlApplySkinConfig;
            if (control != null) {
                control.ApplySkinConfig(skinConfig);
            }
            LayoutGroup layoutGroup = element as LayoutGroup;
            if (layoutGroup != null) {
                layoutGroup.InitCaptionTextBlockFont(skinConfig);
            }
            // Recursion visits every descendant depth-first, each parent before its children.
            int count = VisualTreeHelper.GetChildrenCount(element);
            for (int i = 0; i < count; i++) {
                ApplySkinConfig(VisualTreeHelper.GetChild(element, i), skinConfig);
            }
        }

        #endregion
    }
}

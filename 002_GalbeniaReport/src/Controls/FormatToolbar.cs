/*
 * Fills the font-name and font-size drop-downs from FontManager.FontNames and a fixed size table,
 * then hooks each template part to the editor's selection in OnApplyTemplate. Every handler reads
 * reportEdit when it fires, so ReportEdit must be set before user input, and ChangeFormatToolbar
 * needs the template parts to be found first. Refreshing from the selection goes through
 * ChangeFormatToolbar. It raises isRefreshing so the combo boxes' Change handlers do not write
 * shown values back or record a content change. Editing handlers end format-paint and add-control
 * modes first; the format-paint button ends only add mode and toggles painting.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;
using Galbenia.Collections;
using Galbenia.Report.Controls.Internal;
using FontManager = Galbenia.Report.Controls.Internal.FontManager;
using Galbenia.Windows.Common;
using Galbenia.Windows.Controls;
using ComboBox = Galbenia.Windows.Controls.ComboBox;
using Control = System.Windows.Controls.Control;

namespace Galbenia.Report.Controls
{
    /// <summary>
    /// Designer toolbar for the text format of the selected controls: font name and size, bold,
    /// italic, underline, text colour and the format painter. Each change is written to the
    /// selection and recorded as one content change.
    /// </summary>
    public class FormatToolbar : Control
    {
        private static readonly double[] fontSizes = new double[] { 8, 9, 10, 10.5, 11, 12, 14, 16, 18, 20, 22, 24, 26, 28, 36, 48, 72 };

        ComboBox fontNameComboBox;
        ComboBox fontSizeComboBox;
        ComboBox textColorComboBox;
        ToolBarButton boldButton;
        ToolBarButton italicButton;
        ToolBarButton underlineButton;
        ToolBarButton formatPaintButton;

        private ReportEditor reportEdit;
        /// <summary>
        /// True while the toolbar shows the selection, so its own changes are not written back.
        /// </summary>
        private bool isRefreshing;

        public ReportEditor ReportEdit
        {
            get { return reportEdit; }
            set { reportEdit = value; }
        }

        public FormatToolbar()
        {
            DefaultStyleKey = typeof(FormatToolbar);
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            fontNameComboBox = GetTemplateChild("FontName") as ComboBox;               // 字体
            // Each font becomes an item whose Text and Value are the same name; DataTextField and
            // DataValueField below point the combo box at these two keys.
            IHashObjectList fontNameList = new HashObjectList();
            foreach (string fontName in FontManager.FontNames)
            {
                IHashObject item = new HashObject();
                item["Text"] = fontName;
                item["Value"] = fontName;
                fontNameList.Add(item);
            }
            fontNameComboBox.DataTextField = "Text";
            fontNameComboBox.DataValueField = "Value";
            fontNameComboBox.DataSource = fontNameList;
            fontNameComboBox.Change += (sender, e) =>
            {
                // A Change raised while the toolbar shows the selection is ignored, and so is a
                // null Value, as when no name is chosen; neither writes to the selection.
                if (isRefreshing || fontNameComboBox.Value == null) return;
                FinishEditorModes();
                reportEdit.SelectedControls.SetFontName((string)fontNameComboBox.Value);
                reportEdit.RaiseContentChange();
            };

            fontSizeComboBox = GetTemplateChild("FontSize") as ComboBox;               // 字号
            IHashObjectList fontSizeList = new HashObjectList();
            foreach (double fontSize in fontSizes)
            {
                IHashObject item = new HashObject();
                item["Text"] = fontSize.ToString();
                item["Value"] = fontSize;
                fontSizeList.Add(item);
            }
            fontSizeComboBox.DataTextField = "Text";
            fontSizeComboBox.DataValueField = "Value";
            fontSizeComboBox.DataSource = fontSizeList;
            fontSizeComboBox.Change += (sender, e) =>
            {
                if (isRefreshing || fontSizeComboBox.Value == null) return;
                FinishEditorModes();
                reportEdit.SelectedControls.SetFontSize(Convert.ToDouble(fontSizeComboBox.Value));
                reportEdit.RaiseContentChange();
            };

            boldButton = GetTemplateChild("BoldButton") as ToolBarButton;              // 粗体
            boldButton.Click += (sender, e) =>
            {
                FinishEditorModes();
                // The bold button's current IsChecked is passed as the new value for all selected
                // controls; the italic and underline buttons below follow the same pattern with
                // their own setters.
                reportEdit.SelectedControls.SetBorderFont(boldButton.IsChecked);
                reportEdit.RaiseContentChange();
            };

            italicButton = GetTemplateChild("ItalicButton") as ToolBarButton;          // 斜体
            italicButton.Click += (sender, e) =>
            {
                FinishEditorModes();
                reportEdit.SelectedControls.SetItalicFont(italicButton.IsChecked);
                reportEdit.RaiseContentChange();
            };

            underlineButton = GetTemplateChild("UnderlineButton") as ToolBarButton;    // 下划线
            underlineButton.Click += (sender, e) =>
            {
                FinishEditorModes();
                reportEdit.SelectedControls.SetUnderlineFont(underlineButton.IsChecked);
                reportEdit.RaiseContentChange();
            };

            // As in FrameToolbar, the colour is taken from the clicked item's foreground brush.
            textColorComboBox = GetTemplateChild("TextColor") as ComboBox;             // 文本颜色
            textColorComboBox.ItemClick += (sender, e) =>
            {
                // Only a clicked item that is a TextBlock sets a colour; anything else returns
                // before editor modes are touched.
                TextBlock textBlock = textColorComboBox.SelectedBoxItem as TextBlock;
                if (textBlock == null) return;
                FinishEditorModes();
                // WPF Color.ToString() yields the "#AARRGGBB" form, and that one string paints the
                // TextColorLine part and is stored as the selection's text colour.
                string color = ((System.Windows.Media.SolidColorBrush)textBlock.Foreground).Color.ToString();
                ((Line)GetTemplateChild("TextColorLine")).Stroke = ColorUtils.CreateSolidColorBrush(color);
                reportEdit.SelectedControls.SetTextColor(color);
                reportEdit.RaiseContentChange();
            };

            // The painter stays checked while the editor is in format-paint mode; a second click
            // ends the mode.
            formatPaintButton = GetTemplateChild("FormatPaintButton") as ToolBarButton; // 格式刷
            formatPaintButton.Click += (sender, e) =>
            {
                if (reportEdit.IsAddControl) reportEdit.FinishAddControl();
                // FormatPaint receives the requested state and its result becomes the checked
                // state, so the button shows whether the editor is in paint mode after the call.
                formatPaintButton.IsChecked = reportEdit.FormatPaint(formatPaintButton.IsChecked);
            };
        }

        private void FinishEditorModes()
        {
            if (reportEdit.IsFormatPaint) reportEdit.FinishFormatPaint();
            if (reportEdit.IsAddControl) reportEdit.FinishAddControl();
        }

        /// <summary>
        /// Shows the format of the selection. A mixed or missing value shows no font name or size,
        /// an unchecked style button and a black colour.
        /// </summary>
        public void ChangeFormatToolbar()
        {
            ReportControlCollection selectedControls = reportEdit.SelectedControls;
            // Set before any value is assigned so the Change handlers fired by these assignments
            // return early; the finally block clears the flag even if a getter throws.
            isRefreshing = true;
            try
            {
                fontNameComboBox.Value = selectedControls.GetFontName();
                fontSizeComboBox.Value = selectedControls.GetFontSize();
                // Comparing with true maps a null result, as from a mixed selection, to an
                // unchecked button.
                boldButton.IsChecked = selectedControls.GetBorderFont() == true;
                italicButton.IsChecked = selectedControls.GetItalicFont() == true;
                underlineButton.IsChecked = selectedControls.GetUnderlineFont() == true;
                // A null or empty colour, as from a mixed selection, falls back to Black for the
                // TextColorLine stroke.
                string textColor = selectedControls.GetTextColor();
                ((Line)GetTemplateChild("TextColorLine")).Stroke = ColorUtils.CreateSolidColorBrush(string.IsNullOrEmpty(textColor) ? "Black" : textColor);
            }
            finally
            {
                isRefreshing = false;
            }
        }

        /// <summary>
        /// 格式刷结束后取消格式刷按钮的选中
        /// </summary>
        public void AfterFormatPaint()
        {
            // Only clears the check; it does not change the editor's paint mode itself.
            formatPaintButton.IsChecked = false;
        }
    }
}

/*
 * Holds a font name, size, bold, italic and underline in fields and mirrors them into five
 * template parts, any of which may be missing. Property setters write the field and call
 * RefreshParts to push it into the parts. User edits in a part call DoPartChanged, which reads
 * every part back into the fields and raises Change. The isRefreshing flag keeps the part events
 * caused by programmatic pushes from being reported as user changes.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace Galbenia.Windows.Controls
{
    /// <summary>
    /// 字体设置：字体名称、字号、粗体、斜体和下划线；任何一项改变时发生 Change。
    /// </summary>
    [TemplatePart(Name = "FontNameBox", Type = typeof(System.Windows.Controls.ComboBox))]
    [TemplatePart(Name = "FontSizeBox", Type = typeof(System.Windows.Controls.ComboBox))]
    [TemplatePart(Name = "BoldButton", Type = typeof(ToggleButton))]
    [TemplatePart(Name = "ItalicButton", Type = typeof(ToggleButton))]
    [TemplatePart(Name = "UnderlineButton", Type = typeof(ToggleButton))]
    public class FontStyle : Control
    {
        private System.Windows.Controls.ComboBox fontNameBox;
        private System.Windows.Controls.ComboBox fontSizeBox;
        private ToggleButton boldButton;
        private ToggleButton italicButton;
        private ToggleButton underlineButton;
        private string fontName;
        private double fontSize;
        private bool boldFont;
        private bool italicFont;
        private bool underlineFont;
        /// <summary>
        /// True only while RefreshParts is running.
        /// </summary>
        private bool isRefreshing;

        /// <summary>
        /// 字体设置改变时发生
        /// </summary>
        public event EventHandler Change;

        public FontStyle()
        {
            // Makes the control use the default template defined for this type.
            DefaultStyleKey = typeof(FontStyle);
        }

        protected override void Initialize()
        {
            base.Initialize();
            fontNameBox = GetTemplateChild("FontNameBox") as System.Windows.Controls.ComboBox;
            fontSizeBox = GetTemplateChild("FontSizeBox") as System.Windows.Controls.ComboBox;
            boldButton = GetTemplateChild("BoldButton") as ToggleButton;
            italicButton = GetTemplateChild("ItalicButton") as ToggleButton;
            underlineButton = GetTemplateChild("UnderlineButton") as ToggleButton;
            if (fontNameBox != null)
            {
                // A FontName only shows as selected if it matches one of these names exactly.
                fontNameBox.ItemsSource = FontManager.FontNames;
                fontNameBox.SelectionChanged += (sender, e) => DoPartChanged();
            }
            if (fontSizeBox != null)
            {
                fontSizeBox.ItemsSource = FontManager.FontSizes;
                fontSizeBox.SelectionChanged += (sender, e) => DoPartChanged();
            }
            foreach (ToggleButton button in new ToggleButton[] { boldButton, italicButton, underlineButton })
            {
                if (button != null)
                {
                    button.Click += (sender, e) => DoPartChanged();
                }
            }
            // Pushes in any values set before the template was applied, because those setters
            // found no parts to update.
            RefreshParts();
        }

        /// <summary>
        /// 字体名称
        /// </summary>
        public string FontName
        {
            get { return fontName; }
            set
            {
                fontName = value;
                RefreshParts();
            }
        }

        /// <summary>
        /// 字号
        /// </summary>
        public new double FontSize
        {
            get { return fontSize; }
            set
            {
                // A fractional size such as 10.5 is shown as 10 because of the int cast in
                // RefreshParts. Any later user edit to another part then reads 10 back, replacing
                // 10.5.
                fontSize = value;
                RefreshParts();
            }
        }

        /// <summary>
        /// 是否粗体
        /// </summary>
        public bool BoldFont
        {
            get { return boldFont; }
            set
            {
                boldFont = value;
                RefreshParts();
            }
        }

        /// <summary>
        /// 是否斜体
        /// </summary>
        public bool ItalicFont
        {
            get { return italicFont; }
            set
            {
                italicFont = value;
                RefreshParts();
            }
        }

        /// <summary>
        /// 是否下划线
        /// </summary>
        public bool UnderlineFont
        {
            get { return underlineFont; }
            set
            {
                underlineFont = value;
                RefreshParts();
            }
        }

        /// <summary>
        /// Shows the values in the parts; the part events this causes are not reported as changes.
        /// </summary>
        private void RefreshParts()
        {
            isRefreshing = true;
            try
            {
                if (fontNameBox != null) fontNameBox.SelectedItem = fontName;
                // The cast is needed because the items are boxed ints, and a boxed 12.0 double
                // does not equal a boxed 12 int.
                if (fontSizeBox != null) fontSizeBox.SelectedItem = (int)fontSize;
                if (boldButton != null) boldButton.IsChecked = boldFont;
                if (italicButton != null) italicButton.IsChecked = italicFont;
                if (underlineButton != null) underlineButton.IsChecked = underlineFont;
            }
            finally
            {
                // The flag is reset even if a part throws, so later user edits are still reported.
                isRefreshing = false;
            }
        }

        /// <summary>
        /// Takes the values the user chose in the parts and raises Change.
        /// </summary>
        private void DoPartChanged()
        {
            if (isRefreshing) return;
            // If nothing is selected, the previous value is kept.
            if (fontNameBox != null && fontNameBox.SelectedItem != null) fontName = (string)fontNameBox.SelectedItem;
            if (fontSizeBox != null && fontSizeBox.SelectedItem != null) fontSize = (int)fontSizeBox.SelectedItem;
            // IsChecked is a bool?, so an indeterminate (null) state counts as false.
            if (boldButton != null) boldFont = boldButton.IsChecked == true;
            if (italicButton != null) italicFont = italicButton.IsChecked == true;
            if (underlineButton != null) underlineFont = underlineButton.IsChecked == true;
            // Copying the handler to a local first guards against a subscriber detaching between
            // the null check and the call.
            EventHandler handler = Change;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }
    }
}

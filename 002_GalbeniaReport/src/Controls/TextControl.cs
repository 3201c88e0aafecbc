/*
 * Wraps a TextElement in a designer control that the base class draws on the template canvas. The
 * element can be edited in two ways: a double-click or the Properties menu item opens a modal
 * dialog, and StartTextEdit lays the edit box shared by all report controls over the element on
 * the editor's canvas. Settings written through the control are stored on the element itself.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Galbenia.Report.Elements;
using Galbenia.Windows.Controls;
using MenuItem = Galbenia.Windows.Controls.MenuItem;

namespace Galbenia.Report.Controls
{
    /// <summary>
    /// Designer control for a TextElement. Double-click opens the property dialog; StartTextEdit
    /// edits the text in place with the shared edit box. The border setters follow ImageControl:
    /// a read gives the left side, a write goes to all four sides.
    /// </summary>
    public class TextControl : ReportControl, IBorderProperty
    {
        /// <summary>
        /// This is the same object the base constructor receives; ReportElement returns it, so the
        /// base rendering and style accessors act on it.
        /// </summary>
        private TextElement textElement;
        /// <summary>
        /// Stays null until OnApplyTemplate finds the template part; while it is null, the base
        /// RenderControl returns without drawing.
        /// </summary>
        private Canvas canvas;

        internal TextControl(TextElement element)
            : base(element)
        {
            this.textElement = element;
            // The double-click opens the same dialog as the menu item added in AddPopMenu.
            this.DoubleClick += new MouseButtonEventHandler(TextControl_DoubleClick);
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            canvas = GetTemplateChild("Canvas") as Canvas;
        }

        internal override Canvas Canvas
        {
            get { return canvas; }
        }

        internal override ReportElement ReportElement
        {
            get { return textElement; }
        }

        private void TextControl_DoubleClick(object sender, MouseButtonEventArgs e)
        {
            // The dialog gets the element, this control and the editor, which is null when the
            // control is outside an editor.
            Themes.TextEdit dialog = new Themes.TextEdit(textElement, this, ReportEditor);
            dialog.ShowModal();
        }

        /// <summary>
        /// Puts the shared edit box over the element, 1 px inside its border, and enters edit
        /// state; the box takes focus when TextEditTimer ticks.
        /// </summary>
        internal void StartTextEdit()
        {
            ReportEditor report = this.ReportEditor;
            if (report == null) return;
            // Must run before any use of TextEdit or TextEditTimer, which it creates on the first
            // call; it also makes this control the one that is redrawn when the edit ends.
            InitializeTextEdit();
            // A null text shows as an empty box.
            ReportControl.TextEdit.Text = textElement.Text == null ? string.Empty : textElement.Text;
            // For an element at 100 px that is 80 px wide, the box starts at 101 and is 79 wide,
            // so it leaves the element's left pixel column uncovered and ends on its right edge at
            // 180.
            ReportControl.TextEdit.Width = Screen.MMToXPixie(textElement.Width) - 1;
            ReportControl.TextEdit.Height = Screen.MMToYPixie(textElement.Height) - 1;
            Canvas.SetLeft(ReportControl.TextEdit, Screen.MMToXPixie(textElement.X) + 1);
            Canvas.SetTop(ReportControl.TextEdit, Screen.MMToYPixie(textElement.Y) + 1);
            // Adding an element that is already a child would throw, so the box is taken out
            // first; re-adding it puts it last among the children.
            if (report.Canvas.Children.Contains(ReportControl.TextEdit))
            {
                report.Canvas.Children.Remove(ReportControl.TextEdit);
            }
            report.Canvas.Children.Add(ReportControl.TextEdit);
            Canvas.SetZIndex(ReportControl.TextEdit, 10);
            ReportControl.TextEdit.Visibility = Visibility.Visible;
            // TextBase is what EndTextEdit writes the box's text into when the box loses focus.
            ReportControl.TextBase = textElement;
            ReportControl.TextEditTimer.Start();
            // EndTextEdit clears this flag through the control that InitializeTextEdit recorded.
            this.isEditState = true;
        }

        protected override void AddPopMenu(PopupMenu popupMenu)
        {
            // Fixed size for the single Properties item.
            popupMenu.Height = 30;
            popupMenu.Width = 50;
            MenuItem propertyItem = new MenuItem();
            propertyItem.Text = "属性";
            propertyItem.Icon = "Images/controlProperty.png";
            propertyItem.Click += (o, e) =>
            {
                Themes.TextEdit dialog = new Themes.TextEdit(textElement, this, ReportEditor);
                dialog.ShowModal();
            };
            popupMenu.Items.Add(propertyItem);
        }

        #region IBorderProperty 成员

        public bool? LeftLineVisible
        {
            get { return textElement.LeftLineVisible; }
            set
            {
                // A null value leaves the side unchanged, as in the other border setters.
                if (value == null) return;
                textElement.LeftLineVisible = value.Value;
            }
        }

        public bool? TopLineVisible
        {
            get { return textElement.TopLineVisible; }
            set
            {
                if (value == null) return;
                textElement.TopLineVisible = value.Value;
            }
        }

        public bool? RightLineVisible
        {
            get { return textElement.RightLineVisible; }
            set
            {
                if (value == null) return;
                textElement.RightLineVisible = value.Value;
            }
        }

        public bool? BottomLineVisible
        {
            get { return textElement.BottomLineVisible; }
            set
            {
                if (value == null) return;
                textElement.BottomLineVisible = value.Value;
            }
        }

        public bool? LineVisible
        {
            // Reports only the left side; the other sides may differ from it.
            get { return textElement.LeftLineVisible; }
            set
            {
                if (value == null) return;
                textElement.TopLineVisible = value.Value;
                textElement.RightLineVisible = value.Value;
                textElement.BottomLineVisible = value.Value;
                textElement.LeftLineVisible = value.Value;
            }
        }

        public int? LineWidth
        {
            get { return textElement.LeftLineWidth; }
            set
            {
                if (value == null) return;
                textElement.TopLineWidth = value.Value;
                textElement.RightLineWidth = value.Value;
                textElement.BottomLineWidth = value.Value;
                textElement.LeftLineWidth = value.Value;
            }
        }

        public LineKind? LineKind
        {
            get { return textElement.LeftLineKind; }
            set
            {
                if (value == null) return;
                textElement.TopLineKind = value.Value;
                textElement.RightLineKind = value.Value;
                textElement.BottomLineKind = value.Value;
                textElement.LeftLineKind = value.Value;
            }
        }

        public string LineColor
        {
            get { return textElement.LeftLineColor; }
            set
            {
                // Unlike the other setters, this one does not skip null: a null value is written
                // to all four sides.
                textElement.TopLineColor = value;
                textElement.RightLineColor = value;
                textElement.BottomLineColor = value;
                textElement.LeftLineColor = value;
            }
        }

        #endregion
    }
}

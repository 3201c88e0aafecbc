using System.Windows.Controls;
using System.Windows.Input;
using Galbenia.Report.Elements;
using Galbenia.Report.Themes;
using Galbenia.Windows.Controls;
using MenuItem = Galbenia.Windows.Controls.MenuItem;

namespace Galbenia.Report.Controls
{
    /// <summary>
    /// Designer control for a LineElement; it can only be resized along the line. Double-click or
    /// the context menu opens the line property dialog.
    /// </summary>
    public class LineControl : ReportControl
    {
        private LineElement lineElement;
        private Canvas canvas;

        internal LineControl(LineElement element)
            : base(element)
        {
            this.Shape = ReportControlShape.Line;
            this.lineElement = element;
            this.DoubleClick += new MouseButtonEventHandler(LineControl_DoubleClick);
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
            get { return lineElement; }
        }

        /// <summary>
        /// Resizing writes the element's Width (Height for an upright line) while it draws
        /// X + Length, so Length follows the size along the line before the base method renders.
        /// </summary>
        internal override void RenderControl()
        {
            lineElement.Length = lineElement.IsHorizontal ? lineElement.Width : lineElement.Height;
            base.RenderControl();
        }

        private void LineControl_DoubleClick(object sender, MouseButtonEventArgs e)
        {
            LineEdit dialog = new LineEdit(lineElement, this, ReportEditor);
            dialog.ShowModal();
        }

        protected override void AddPopMenu(PopupMenu popupMenu)
        {
            popupMenu.Height = 30;
            popupMenu.Width = 50;
            MenuItem propertyItem = new MenuItem();
            propertyItem.Text = "属性";
            propertyItem.Icon = "Images/controlProperty.png";
            propertyItem.Click += (o, e) =>
            {
                LineEdit dialog = new LineEdit(lineElement, this, ReportEditor);
                dialog.ShowModal();
            };
            popupMenu.Items.Add(propertyItem);
        }
    }
}

/*
 * Binds an EllipseElement to the designer. The constructor keeps the element, which the
 * ReportElement override hands back to the base ReportControl, and subscribes the double-click
 * handler. The Canvas override returns the template part found in OnApplyTemplate, so it is null
 * until the template has been applied. Both the double-click handler and the single context-menu
 * item build a new EllipseEdit from the element, this control and the base class's ReportEditor,
 * and show it modally.
 */
using System.Windows.Controls;
using System.Windows.Input;
using Galbenia.Report.Elements;
using Galbenia.Report.Themes;
using Galbenia.Windows.Controls;
using MenuItem = Galbenia.Windows.Controls.MenuItem;

namespace Galbenia.Report.Controls
{
    /// <summary>
    /// Designer control for an EllipseElement, resized by its bounding box. Double-click or
    /// the context menu opens the ellipse property dialog.
    /// </summary>
    public class EllipseControl : ReportControl
    {
        private EllipseElement ellipseElement;
        private Canvas canvas;

        internal EllipseControl(EllipseElement element)
            : base(element)
        {
            this.ellipseElement = element;
            this.DoubleClick += new MouseButtonEventHandler(EllipseControl_DoubleClick);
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
            get { return ellipseElement; }
        }

        private void EllipseControl_DoubleClick(object sender, MouseButtonEventArgs e)
        {
            EllipseEdit dialog = new EllipseEdit(ellipseElement, this, ReportEditor);
            dialog.ShowModal();
        }

        protected override void AddPopMenu(PopupMenu popupMenu)
        {
            // Fixed pixel size that fits the menu's one property item.
            popupMenu.Height = 30;
            popupMenu.Width = 50;
            MenuItem propertyItem = new MenuItem();
            propertyItem.Text = "属性";
            propertyItem.Icon = "Images/controlProperty.png";
            propertyItem.Click += (o, e) =>
            {
                EllipseEdit dialog = new EllipseEdit(ellipseElement, this, ReportEditor);
                dialog.ShowModal();
            };
            popupMenu.Items.Add(propertyItem);
        }
    }
}

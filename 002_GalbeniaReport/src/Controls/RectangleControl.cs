/*
 * Wraps a RectangleElement as a report control and exposes its border settings through
 * IBorderProperty, so shared border editors can read and write them. Every property reads from or
 * writes to the element itself; the control stores no border state of its own. The Canvas is
 * available only after the template has been applied. Double-clicking the control or choosing the
 * context-menu item opens the RectangleEdit dialog on the same element.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media.Animation;
using Galbenia.Report.Elements;
using Galbenia.Windows.Controls;
using MenuItem = Galbenia.Windows.Controls.MenuItem;
using Galbenia.Report.Themes;
using Galbenia.Report.Kernel;

namespace Galbenia.Report.Controls
{
    public class RectangleControl : ReportControl, IBorderProperty
    {
        #region 构造和成员变量
        /// <summary>
        /// The same object passed to the base constructor; the ReportElement override returns it,
        /// and every border property casts that back to RectangleElement.
        /// </summary>
        RectangleElement rectangleElement;
        Canvas canvas;

        internal RectangleControl(RectangleElement element)
            : base(element)
        {
            rectangleElement = element;
            // The double-click handler is attached once, at construction, so each instance opens
            // its own editor.
            this.DoubleClick +=new MouseButtonEventHandler(RectangleControl_DoubleClick);
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // Stays null until the template has been applied, and also if the template has no part
            // named "Canvas", because of the as-cast.
            canvas = base.GetTemplateChild("Canvas") as Canvas;
        }
        #endregion

        public void RectangleControl_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
        }

        //内部屬性
        internal override System.Windows.Controls.Canvas Canvas
        {
            get { return canvas; }
        }

        internal override Elements.ReportElement ReportElement
        {
            get { return rectangleElement; }
        }

        /// <summary>
        /// Opens the editor modally on this control's element; the editor's Ok handler then raises
        /// the editor's content-change notification.
        /// </summary>
        void RectangleControl_DoubleClick(object sender, MouseButtonEventArgs e)
        {
            RectangleEdit re = new RectangleEdit(ReportElement as RectangleElement, this, ReportEditor);
            re.ShowModal();
            re.Ok += (senderSender, eE) =>
            {
                ReportEditor.RaiseContentChange();
            };
        }

        protected override void AddPopMenu(PopupMenu popupMenu)
        {
            // Sized for a single entry, because only one menu item is added below.
            popupMenu.Height = 30;
            popupMenu.Width = 50;
            //右键菜单
            MenuItem popupMenuItem1 = new MenuItem();
            popupMenuItem1.Text = "属性";
            popupMenuItem1.Icon = "Images/controlProperty.png";

            // Opens the same RectangleEdit dialog as a double-click, on the same element and
            // editor.
            popupMenuItem1.Click += (sender1, e1) =>
            {
                RectangleControl thisControl = this;
                RectangleEdit re = new RectangleEdit(ReportElement as RectangleElement, thisControl, ReportEditor);
                re.ShowModal();

            };
            popupMenu.Items.Add(popupMenuItem1);
        }

        #region IBorderProperty 成员

        /// <summary>
        /// The nullable type fits the IBorderProperty contract; assigning null is ignored, so a
        /// null never reaches the element's non-nullable bool.
        /// </summary>
        public bool? LeftLineVisible
        {
            get { return (ReportElement as RectangleElement).LeftLineVisible; }
            set
            {
                if (value == null) return;
                (ReportElement as RectangleElement).LeftLineVisible = (bool)value;
            }
        }

        public bool? TopLineVisible
        {
            get { return (ReportElement as RectangleElement).TopLineVisible; }
            set
            {
                if (value == null) return;
                (ReportElement as RectangleElement).TopLineVisible = (bool)value;
            }
        }

        public bool? RightLineVisible
        {
            get { return (ReportElement as RectangleElement).RightLineVisible; }
            set
            {
                if (value == null) return;
                (ReportElement as RectangleElement).RightLineVisible = (bool)value;
            }
        }

        public bool? BottomLineVisible
        {
            get { return (ReportElement as RectangleElement).BottomLineVisible; }
            set
            {
                if (value == null) return;
                (ReportElement as RectangleElement).BottomLineVisible = (bool)value;
            }
        }

        /// <summary>
        /// Assigning true or false writes the value to all four sides and to the overall flag, so
        /// later per-side reads match it; the getter returns only the overall flag.
        /// </summary>
        public bool? LineVisible
        {
            get { return (ReportElement as RectangleElement).LineVisible; }
            set
            {
                if (value == null) return;
                (ReportElement as RectangleElement).TopLineVisible = (bool)value;
                (ReportElement as RectangleElement).RightLineVisible = (bool)value;
                (ReportElement as RectangleElement).BottomLineVisible = (bool)value;
                (ReportElement as RectangleElement).LeftLineVisible = (bool)value;
                (ReportElement as RectangleElement).LineVisible = (bool)value;
            }
        }

        /// <summary>
        /// Setting 2, for example, stores 2 in TopLineWidth, RightLineWidth, BottomLineWidth,
        /// LeftLineWidth and LineWidth; null leaves all five unchanged.
        /// </summary>
        public int? LineWidth
        {
            get { return (ReportElement as RectangleElement).LineWidth; }
            set
            {
                if (value == null) return;
                (ReportElement as RectangleElement).TopLineWidth = (int)value;
                (ReportElement as RectangleElement).RightLineWidth = (int)value;
                (ReportElement as RectangleElement).BottomLineWidth = (int)value;
                (ReportElement as RectangleElement).LeftLineWidth = (int)value;
                (ReportElement as RectangleElement).LineWidth = (int)value;
            }
        }

        /// <summary>
        /// Works like LineWidth: a non-null kind is copied to each side and to the overall kind.
        /// </summary>
        public LineKind? LineKind
        {
            get { return (ReportElement as RectangleElement).LineKind; }
            set
            {
                if (value == null) return;
                (ReportElement as RectangleElement).TopLineKind = (LineKind)value;
                (ReportElement as RectangleElement).RightLineKind = (LineKind)value;
                (ReportElement as RectangleElement).BottomLineKind = (LineKind)value;
                (ReportElement as RectangleElement).LeftLineKind = (LineKind)value;
                (ReportElement as RectangleElement).LineKind = (LineKind)value;
            }
        }

        /// <summary>
        /// With no null guard here, any string assigned, including null, is written to all four
        /// side colors and to the overall color.
        /// </summary>
        public string LineColor
        {
            get { return (ReportElement as RectangleElement).LineColor; }
            set
            {
                (ReportElement as RectangleElement).TopLineColor = value;
                (ReportElement as RectangleElement).RightLineColor = value;
                (ReportElement as RectangleElement).BottomLineColor = value;
                (ReportElement as RectangleElement).LeftLineColor = value;
                (ReportElement as RectangleElement).LineColor = value;
            }
        }

        #endregion
    }
}

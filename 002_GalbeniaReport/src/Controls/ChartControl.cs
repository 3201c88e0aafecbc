/*
 * Displays a chart element on the report surface and opens a modal chart editor for it, either on
 * double-click or through a 属性 item added to the control's popup menu. Both paths pass the wrapped
 * element, this control and the owning editor to the editor window. The element is kept from
 * construction, while the canvas comes from the template part named Canvas once the template is
 * applied.
 */
using Galbenia.Windows.Controls;
using MenuItem = Galbenia.Windows.Controls.MenuItem;
using Galbenia.Report.Elements;
using System.Windows.Shapes;
using System.Windows.Input;
using System.Windows.Controls;
using Galbenia.Report.Themes;

namespace Galbenia.Report.Controls
{
    public class ChartControl : ReportControl
    {
        internal ChartControl(ChartElement element)
            : base(element)
        {

            Shape = ReportControlShape.Rectangle;
            chartElement = element;
        }
        private ChartElement chartElement;



        #region 私有变量
        private Canvas canvas;
        #endregion

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // canvas stays null until a template is applied, and is null if the template lacks a
            // Canvas part or that part is not a Canvas.
            canvas = GetTemplateChild("Canvas") as Canvas;
            this.DoubleClick += new MouseButtonEventHandler(ChartControl_MouseLeftButtonDown);
        }

        public void ChartControl_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            ChartEdit chartEdit = new ChartEdit(chartElement, this, ReportEditor);
            chartEdit.ShowModal();
        }


        #region 重写


        protected override void AddPopMenu(PopupMenu popupMenu)
        {
            popupMenu.Height = 30;
            popupMenu.Width = 50;
            MenuItem mItem = new MenuItem();
            mItem.Text = "属性";
            mItem.Icon = "Images/controlProperty.png";
            mItem.Click += (o, e) => { ChartEdit edit = new ChartEdit((ChartElement)this.ReportElement, this, ReportEditor); edit.ShowModal(); };
            popupMenu.Items.Add(mItem);
        }

        internal override Canvas Canvas
        {
            get { return canvas; }
        }

        internal override ReportElement ReportElement
        {
            get { return chartElement; }
        }
        #endregion
    }
}

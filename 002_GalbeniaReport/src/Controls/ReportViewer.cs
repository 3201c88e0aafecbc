using System.Windows.Controls;
using Galbenia.Report.Devices;
using Galbenia.Report.Elements;
using Galbenia.Report.Kernel;
using Control = System.Windows.Controls.Control;
using Page = Galbenia.Report.Elements.Page;

namespace Galbenia.Report.Controls
{
    /// <summary>
    /// Shows one page of the produced report content on the template's "Canvas", sized to the
    /// page.
    /// </summary>
    public class ReportViewer : Control
    {
        private Canvas canvas;

        public ReportViewer()
        {
            DefaultStyleKey = typeof(ReportViewer);
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            canvas = GetTemplateChild("Canvas") as Canvas;
        }

        /// <summary>
        /// Draws page pageIndex of Engine.Instance.Content; the content must have been produced
        /// first.
        /// </summary>
        internal void Preview(int pageIndex)
        {
            Page page = Engine.Instance.Content.Pages[pageIndex];
            Screen screen = new Screen();
            screen.RenderState = RenderState.Preview;
            screen.Canvas = canvas;
            this.Width = canvas.Width = screen.MMToXPixie(page.Width);
            this.Height = canvas.Height = screen.MMToYPixie(page.Height);
            // One outer level for the page: the screen clears the canvas only there, so each
            // element's own BeginRenderControl no longer wipes the ones drawn before it.
            screen.BeginRenderControl();
            page.Render(screen);
            screen.EndRenderControl();
        }
    }
}

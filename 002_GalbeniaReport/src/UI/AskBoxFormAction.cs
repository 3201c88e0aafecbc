/*
 * Shows a message in a form whose layout is loaded from a GAML file, wrapped in a page action.
 * Constructors put the text into the message label and can also size the form.
 */
using Galbenia.Windows.Controls;
using System.Windows;
using Galbenia.Windows.Gaml;

namespace Galbenia.Report.UI
{
    public class AskBoxFormAction : PageAction<AskBoxFormForm>
    {
        public AskBoxFormAction(string message)
            : base()
        {
            this.Form.lblMsg.Text = message;
        }

        public AskBoxFormAction(string message, double width, double height)
            : base()
        {
            this.Form.lblMsg.Text = message;
            // The chained assignment gives the form, the button panel and the message panel the
            // same width.
            this.Form.Width = this.Form.btnPnl.Width = this.Form.msgPnl.Width = width;
            this.Form.Height = height;
        }

        public override void Initialize()
        {
            base.Initialize();
        }

        public AskBoxFormAction(AskBoxFormForm form) : base(form) { }
        public AskBoxFormAction() { }

        protected override AskBoxFormForm CreateForm()
        {
            // The form is built from the GAML layout at this path, not constructed in code.
            return GamlReader.LoadForm<AskBoxFormForm>("UI/AskBoxForm.gaml");
        }
    }
}

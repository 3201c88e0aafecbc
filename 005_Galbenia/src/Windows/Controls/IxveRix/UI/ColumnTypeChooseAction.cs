/*
 * Drives the column-type chooser dialog: it loads the layout from a gaml resource, preselects
 * Formula on Initialize, shows Business only when addType is 1, and confirms the form when Sure is
 * clicked.
 */
using Galbenia.Windows.Controls;
using Galbenia.IxveRix.UI.Proxy;
using System;

namespace Galbenia.Windows.Controls.IxveRix.UI
{
    public class ColumnTypeChooseAction : PageAction<ColumnTypeChooseForm, ColumnTypeChooseServiceProxy>
    {
        /// <summary>
        /// Read only in Initialize, so it must be set before then; any value other than 1 hides
        /// Business.
        /// </summary>
        public int addType = 0;
        public ColumnTypeChooseAction(ColumnTypeChooseForm form)
            : base(form)
        {
        }
        public ColumnTypeChooseAction()
        {
        }

        protected override ColumnTypeChooseForm CreateForm()
        {
            return Gaml.GamlReader.LoadForm<ColumnTypeChooseForm>("IxveRix/UI/ColumnTypeChoose.gaml");
        }

        public override void Initialize()
        {
            base.Initialize();
            this.Form.Formula.IsChecked = true;
            if (this.addType != 1)
                this.Form.Business.IsVisible = false;

        }

        public void Sure_Click(object sender, EventArgs e)
        {
            this.Form.DoOk();
        }
    }
}

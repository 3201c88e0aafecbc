using System;
using Galbenia.Collections;
using Galbenia.IxveRix.UI.Proxy;
using Galbenia.Windows.Common;
using Galbenia.Windows.Controls.IxveRix.Common;
using Galbenia.Windows.Controls.IxveRix.Common.CustomReport;
using Galbenia.Windows.Gaml;

namespace Galbenia.Windows.Controls.IxveRix.UI
{
    /// <summary>
    /// Page action of a custom report: a grid of the stored procedure's result. The page
    /// parameters carry the procedure name ("procedureName") and the query values ("parameters")
    /// the server runs it with.
    /// </summary>
    public class CustomReportAction : PageAction<CustomReportForm, CustomReportServiceProxy>
    {
        /// <summary>
        /// The report of the procedure named; QueryConditionAction fills in the query values.
        /// </summary>
        public CustomReportAction(string procedureName)
        {
            PageParams[QueryConditionAction.STR_ProcedureName] = procedureName;
        }

        public CustomReportAction(CustomReportForm form)
            : base(form)
        {
        }

        public CustomReportAction()
        {
        }

        protected override CustomReportForm CreateForm()
        {
            return GamlReader.LoadForm<CustomReportForm>("IxveRix/UI/CustomReport.gaml");
        }

        /// <summary>
        /// Asks the query conditions of this report again; on OK the grid is queried with the new
        /// values.
        /// </summary>
        internal void Search_Click(object sender, EventArgs e)
        {
            CustomReportConfigClientCacheConsumer consumer =
                (CustomReportConfigClientCacheConsumer)ClientSettings.ClientCacheConsumers["__CustomReportConfig"];
            CustomReportInfo info = consumer.CustomReports[PageParams[QueryConditionAction.STR_ProcedureName].ToString()];
            QueryConditionAction action = new QueryConditionAction(info);
            action.Form.Ok += (sen, ev) =>
            {
                PageParams["parameters"] = action.Params;
                Form.grid.Pager.Refresh(PageParams);
            };
            action.ExecuteModal();
        }
    }
}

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
        /// The grid gets one column per visible field of the report, captioned with its display
        /// name.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();
            foreach (CustomReportField field in GetReportInfo().Fields)
            {
                if (!field.IsVisible) continue;
                Form.grid.Columns.Add(new TextColumn { ColumnName = field.FieldName, DataField = field.FieldName, Caption = field.ShowFieldName });
            }
        }

        private CustomReportInfo GetReportInfo()
        {
            CustomReportConfigClientCacheConsumer consumer =
                (CustomReportConfigClientCacheConsumer)ClientSettings.ClientCacheConsumers["__CustomReportConfig"];
            return consumer.CustomReports[PageParams[QueryConditionAction.STR_ProcedureName].ToString()];
        }

        /// <summary>
        /// Asks the query conditions of this report again; on OK the grid is queried with the new
        /// values.
        /// </summary>
        internal void Search_Click(object sender, EventArgs e)
        {
            CustomReportInfo info = GetReportInfo();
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

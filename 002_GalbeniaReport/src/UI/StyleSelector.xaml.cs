/*
 * Form that, on Initialize, offers report style choices that depend on how many tables the
 * engine's current dataset holds, and preselects one of them.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using Galbenia.Report.Elements;
using Galbenia.Report.Kernel;

namespace Galbenia.Report.UI
{
    public partial class StyleSelector : Galbenia.Windows.Controls.Form
    {
        public StyleSelector()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 初始化
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();

            // With more than two tables, the standard report kind is preselected. With exactly one
            // table, or with zero or two tables through the else branch, the template's current
            // report kind is kept as the value.
            if (Engine.Instance.Dataset.DataSet.Tables.Count > 2)
            {
                styleType.ListItems = "3=标准报表类型样式,5=横向分页套打样式";
                styleType.Value = ((int)ReportKind.StandardReport);
            }
            else if (Engine.Instance.Dataset.DataSet.Tables.Count == 1)
            {
                styleType.ListItems = "3=标准报表类型样式,0=标签报表类型样式,4=套打报表类型样式";
                styleType.Value = ((int)Engine.Instance.Template.ReportKind);
            }
            else
            {
                styleType.ListItems = "3=标准报表类型样式 ,2=凭证报表类型样式,4=套打报表类型样式";
                styleType.Value = ((int)Engine.Instance.Template.ReportKind);
            }
        }
    }
}

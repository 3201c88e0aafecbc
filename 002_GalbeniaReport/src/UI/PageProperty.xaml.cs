/*
 * Edits the grouping and detail ordering of the template's current page. The constructor fills
 * both field drop-downs with the dataset's detail fields and loads the page's settings into the
 * form. Sure_Click, wired to the form's Ok event, writes the controls back to the page and marks
 * the template edited.
 */
using System;
using System.Collections.Generic;
using Galbenia.Windows.Controls;
using Galbenia.Report.Controls;
using Galbenia.Report.Elements;
using Galbenia.Report.Kernel;

namespace Galbenia.Report.UI
{
    /// <summary>
    /// 当前页属性：明细数据的分组(分组字段及其顺序、只显示合计、连续打印、忽略空值)
    /// 和排序(一个排序字段及其顺序、重排行号)。确定时写回当前模板页。
    /// </summary>
    public partial class PageProperty : Form
    {
        private Page page;

        public PageProperty()
        {
            InitializeComponent();
            this.Ok += new EventHandler<System.ComponentModel.CancelEventArgs>(this.Sure_Click);
            page = Engine.Instance.Template.CurrentPage;

            // Both drop-downs list the same fields, each with the field name as text and value, so
            // a stored FieldName is selected by assigning it to Value.
            IList<string> fields = Engine.Instance.Dataset.GetDetailFields();
            foreach (string field in fields)
            {
                drpGroupingField.Items.Add(new ListItem { Text = field, Value = field });
                drpOrderField.Items.Add(new ListItem { Text = field, Value = field });
            }

            chkAllowGrouping.IsChecked = page.IsAllowGrouping;
            // Without a grouping field, the drop-down and the descending box keep their defaults.
            if (page.GroupingField != null)
            {
                drpGroupingField.Value = page.GroupingField.FieldName;
                chkGroupingDesc.IsChecked = page.GroupingField.OrderType == OrderType.Desc;
            }
            chkShowGroupingTotalOnly.IsChecked = page.IsShowGroupingTotalOnly;
            chkGroupingLink.IsChecked = page.IsGroupingLink;
            chkGrouppingIgnortEmpty.IsChecked = page.IsGrouppingIgnortEmpty;

            chkAllowDetailOrder.IsChecked = page.IsAllowDetailOrder;
            // Only the first order field is shown, so the form edits a single ordering field.
            if (page.OrderFields != null && page.OrderFields.Count > 0)
            {
                drpOrderField.Value = page.OrderFields[0].FieldName;
                chkOrderDesc.IsChecked = page.OrderFields[0].OrderType == OrderType.Desc;
            }
            chkResortRowNo.IsChecked = page.IsResortRowNo;
        }

        private void Sure_Click(object sender, EventArgs e)
        {
            page.IsAllowGrouping = chkAllowGrouping.IsChecked;
            // 未选字段时不设分组字段，分组不生效
            if (drpGroupingField.Value != null)
            {
                page.GroupingField = new GroupingField
                {
                    FieldName = drpGroupingField.Value.ToString(),
                    OrderType = chkGroupingDesc.IsChecked ? OrderType.Desc : OrderType.Asc
                };
            }
            page.IsShowGroupingTotalOnly = chkShowGroupingTotalOnly.IsChecked;
            page.IsGroupingLink = chkGroupingLink.IsChecked;
            page.IsGrouppingIgnortEmpty = chkGrouppingIgnortEmpty.IsChecked;

            page.IsAllowDetailOrder = chkAllowDetailOrder.IsChecked;
            // The order collection is replaced on each confirm, so order fields beyond the first
            // are dropped, and with no field chosen it is left empty.
            page.OrderFields = new OrderFieldCollection();
            if (drpOrderField.Value != null)
            {
                page.OrderFields.Add(new OrderField(drpOrderField.Value.ToString(), chkOrderDesc.IsChecked ? OrderType.Desc : OrderType.Asc));
            }
            page.IsResortRowNo = chkResortRowNo.IsChecked;
            // Marks the template as changed; this form redraws nothing.
            Engine.Instance.Template.HasEdited = true;
            this.Close();
        }
    }
}

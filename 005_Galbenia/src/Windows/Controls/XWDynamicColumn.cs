/*
 * Turns a comma-separated list of fields into child columns of one column group. Each child is
 * built from the settings stored for its field in the grid configuration under "DynamicColumns",
 * or as a hidden text column when no settings exist. ConvertToColumns drives the work: it looks up
 * each field's settings and picks a factory through CreateColumn, and every factory calls
 * InitColumn so each child's DataField, ColumnName, captions and Parent are set the same way.
 * RaiseNotifyConfig lets a subscriber take over adding, editing or removing a child, and it
 * reports false when nobody subscribes.
 */
using System;
using Galbenia.Collections;

namespace Galbenia.Windows.Controls
{
    /// <summary>
    /// 自定义列：一组由用户定义的列（列组）。DataFields 的每个字段是一个子列，
    /// 用户可以设定子列的标题、类型和公式，设定保存在表格配置的 "DynamicColumns" 中（字段 => 设定）；
    /// 没有设定的字段的子列隐藏，可由右键菜单“新增自定义列”加入。
    /// </summary>
    public class XWDynamicColumn : Column
    {
        /// <summary>
        /// Key in the grid configuration whose value maps each field name to that child column's
        /// saved settings.
        /// </summary>
        private const string STR_DynamicColumnsKey = "DynamicColumns";

        /// <summary>
        /// 子列的字段，以逗号分隔
        /// </summary>
        public string DataFields { get; set; }

        /// <summary>
        /// 子列的默认标题，与 DataFields 按位置对应，以逗号分隔
        /// </summary>
        public string DisplayCaptions { get; set; }

        /// <summary>
        /// 子列新增、编辑或删除时发生。处理者接管该操作，完成自己的设定后调用参数中的 NotifyConfig 回调
        /// </summary>
        public event NotifyConfigEventHandler NotifyConfig;

        /// <summary>
        /// 引发 NotifyConfig 事件，有处理者（由它接管）时返回 true
        /// </summary>
        internal bool RaiseNotifyConfig(NotifyConfigEventArgs e)
        {
            // Copying the delegate first keeps the null check and the call on the same handler,
            // even if a subscriber detaches in between.
            NotifyConfigEventHandler handler = this.NotifyConfig;
            if (handler == null)
            {
                // False means no subscriber exists and the operation was not handed off.
                return false;
            }
            handler(this, e);
            return true;
        }

        /// <summary>
        /// 按字段生成子列：保存过设定的字段按其设定生成，其余字段生成隐藏的文本列
        /// </summary>
        /// <param name="columnIndex">该列在表格列中的位置，子列随后</param>
        /// <param name="configData">表格的配置</param>
        public void ConvertToColumns(int columnIndex, IHashObject configData)
        {
            // With no fields there are no children to build, and configData is not read.
            if (string.IsNullOrEmpty(this.DataFields))
            {
                return;
            }
            // A null configData, or one without this key, makes every field a hidden text column
            // below.
            IHashObject dynamicColumns = configData == null ? null : configData.GetValue<IHashObject>(STR_DynamicColumnsKey);
            string[] dataFields = this.DataFields.Split(',');
            // Example: DataFields "A, B,,C" with DisplayCaptions "Alpha" gives the caption "Alpha"
            // for A, and "B" and "C" taken from the field names; the empty entry is skipped.
            string[] captions = (this.DisplayCaptions ?? string.Empty).Split(',');
            for (int i = 0; i < dataFields.Length; i++)
            {
                string dataField = dataFields[i].Trim();
                // Fields that already have a child are skipped, so calling this again adds only
                // the missing ones and never duplicates a child.
                if (dataField.Length == 0 || this.FindChild(dataField) != null)
                {
                    continue;
                }
                string caption = i < captions.Length && captions[i].Trim().Length > 0 ? captions[i].Trim() : dataField;
                IHashObject data = dynamicColumns == null ? null : dynamicColumns.GetValue<IHashObject>(dataField);
                Column column;
                // Without stored settings the child is a text column built from an empty settings
                // object, and it is hidden from both design view and display.
                if (data == null)
                {
                    column = CreateTextColumn(dataField, caption, new HashObject(), this);
                    column.DesignVisible = false;
                    column.IsVisible = false;
                }
                else
                {
                    // The stored Caption wins, and the default caption is the fallback value
                    // passed to GetValue.
                    column = this.CreateColumn(dataField, data.GetValue<string>("Caption", caption), data);
                    column.DesignVisible = data.GetValue<bool>("DesignVisible");
                    column.IsVisible = data.GetValue<bool>("IsVisible");
                }
                this.Children.Add(column);
            }
        }

        /// <summary>
        /// Linear search over the existing children that returns the first whose DataField matches,
        /// or null.
        /// </summary>
        private Column FindChild(string dataField)
        {
            foreach (Column column in this.Children)
            {
                if (column.DataField == dataField) return column;
            }
            return null;
        }

        /// <summary>
        /// 按保存的设定（ColumnKind 等）生成子列
        /// </summary>
        private Column CreateColumn(string dataField, string caption, IHashObject data)
        {
            // The stored kind is an integer cast to XWColumnKind; any value other than Number,
            // Date or Selector builds a text column.
            switch ((XWColumnKind)data.GetValue<int>("ColumnKind"))
            {
                case XWColumnKind.Number:
                    return CreateXWNumberColumn(dataField, caption, data, this);
                case XWColumnKind.Date:
                    return CreateXWDateColumn(dataField, caption, this);
                case XWColumnKind.Selector:
                    XWSelectorColumn selectorColumn = CreateXWSelectorColumn(dataField, caption, data, this);
                    // DisplayField is assigned only when the settings give a non-empty value, and
                    // the selector keeps its own value otherwise.
                    if (!string.IsNullOrEmpty(data.GetValue<string>("DisplayField")))
                    {
                        selectorColumn.DisplayField = data.GetValue<string>("DisplayField");
                    }
                    return selectorColumn;
                default:
                    return CreateTextColumn(dataField, caption, data, this);
            }
        }

        private static void InitColumn(Column column, string dataField, string caption, XWDynamicColumn parent)
        {
            column.DataField = dataField;
            // ColumnName equals DataField, so each child is named after its field.
            column.ColumnName = dataField;
            column.Caption = caption;
            column.DesignCaption = caption;
            column.Parent = parent;
        }

        /// <summary>
        /// 设定中的整数，没有或不是整数时为 0（设定可能是窗体中输入的文本）
        /// </summary>
        private static int GetInt(IHashObject data, string key)
        {
            int value;
            object obj = data[key];
            // Going through ToString and TryParse reads both numbers and typed text: 12 or "12"
            // give 12, while "12.5", "abc" or a missing value give 0.
            return obj != null && int.TryParse(obj.ToString(), out value) ? value : 0;
        }

        /// <summary>
        /// 文本子列，设定中有 MaxLength
        /// </summary>
        public static Column CreateTextColumn(string dataField, string caption, IHashObject data, XWDynamicColumn parent)
        {
            TextColumn column = new TextColumn();
            InitColumn(column, dataField, caption, parent);
            int maxLength = GetInt(data, "MaxLength");
            // Only a positive length is applied, so 0 keeps the TextColumn default.
            if (maxLength > 0) column.MaxLength = maxLength;
            return column;
        }

        /// <summary>
        /// 数字子列，设定中有 DecimalPrecision、DecimalScale、TypeName，有公式(ColumnExpression)时为运算列
        /// </summary>
        public static Column CreateXWNumberColumn(string dataField, string caption, IHashObject data, XWDynamicColumn parent)
        {
            string expression = data.GetValue<string>("ColumnExpression");
            XWNumberColumn column;
            if (string.IsNullOrEmpty(expression))
            {
                column = new XWNumberColumn();
            }
            else
            {
                // 运算列属于列组所在的表格，设置公式时表格重新收集运算列
                XWExpressionNumberColumn expressionColumn = new XWExpressionNumberColumn();
                expressionColumn.OwningGrid = parent.OwningGrid;
                expressionColumn.Expression = expression;
                column = expressionColumn;
            }
            InitColumn(column, dataField, caption, parent);
            int decimalPrecision = GetInt(data, "DecimalPrecision");
            // Precision is applied only when it is positive, but DecimalScale is always set, so a
            // missing scale becomes 0.
            if (decimalPrecision > 0) column.DecimalPrecision = decimalPrecision;
            column.DecimalScale = GetInt(data, "DecimalScale");
            column.TypeName = data.GetValue<string>("TypeName");
            return column;
        }

        /// <summary>
        /// 日期子列
        /// </summary>
        public static Column CreateXWDateColumn(string dataField, string caption, XWDynamicColumn parent)
        {
            DateColumn column = new DateColumn();
            InitColumn(column, dataField, caption, parent);
            return column;
        }

        /// <summary>
        /// 选择子列，设定中的 TypeName 是选择的类型
        /// </summary>
        public static XWSelectorColumn CreateXWSelectorColumn(string dataField, string caption, IHashObject data, XWDynamicColumn parent)
        {
            XWSelectorColumn column = new XWSelectorColumn();
            InitColumn(column, dataField, caption, parent);
            column.TypeName = data.GetValue<string>("TypeName");
            return column;
        }
    }
}

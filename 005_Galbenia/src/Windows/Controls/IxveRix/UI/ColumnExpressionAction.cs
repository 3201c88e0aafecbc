/*
 * Drives the dialog that defines or edits a calculated number column on an XWGrid. The user writes
 * a formula using bracketed column captions, inserted by one button per variable number column.
 * ConvertToEvalable swaps those captions for data field names before checking and storing, and
 * ConvertToReadable reverses this when an existing formula is loaded. OkClick validates the name
 * and formula, then either adds the column at once or, for a paged grid outside XiWa3, waits for
 * the server's CheckExprValid or CheckSpExprValid callback first. AddExprColumn records the
 * formula in xwGrid.ColumnExpressions and creates or reconfigures the number column.
 */
using System;
using System.Collections.Generic;
using Galbenia.Windows.Controls;
using Galbenia.Collections;
using Galbenia.Windows.Controls.Primitives;
using Galbenia.Net;
using Galbenia.Common;
using Galbenia.Windows.Common;
using Galbenia.Windows.Gaml;
using Galbenia.Windows.Controls;
using System.Windows.Controls;
using Galbenia.Web.UI.Proxy;
using Galbenia.IxveRix.Script.Proxy;

namespace Galbenia.Windows.Controls.IxveRix.UI
{
    /// <summary>
    /// Only the constructors taking an XWGrid set xwGrid, columnInfos and the cached form controls,
    /// which Initialize and OkClick rely on.
    /// </summary>
    public class ColumnExpressionAction : PageAction<ColumnExpressionForm, ColumnExpressionServiceProxy>
    {
        private const string STR_NumberTypeName = "NumberTypeName";
        private const string STR_NumberType = "NumberType";
        private const string STR_DisplayName = "DisplayName";

        /// <summary>
        /// One entry per column in xwGrid.VaribaleNumberColumns, built once in the constructor;
        /// ConvertToReadable re-sorts it in place by data field length.
        /// </summary>
        List<ColumnInfo> columnInfos;

        XWGrid xwGrid;
        
        public ColumnExpressionAction(XWGrid xwGrid)
        {
            DecimalScale = -1;
            this.xwGrid = xwGrid;
            // Captions are computed here, before Initialize builds the insert buttons from them.
            columnInfos = GetColumnInfos(xwGrid);
            // The form's controls are cached in fields so the rest of the class reads them
            // directly.
            fieldType = Form.fieldType;
            fieldNameEdit = Form.fieldName;
            exprTextEdit = Form.exprText;
            variables = Form.variables;
            Form.ReadMe.IsVisible = XWClientSettings.UseXiWa3;
            Form.chkDisplayZeroValue.IsVisible = xwGrid.HasPager;
        }

        /// <summary>
        /// xwGrid 表示网格
        /// </summary>
        public ColumnExpressionAction(XWGrid xwGrid, Column column):this(xwGrid)
        {
            this.xwGrid = xwGrid;
            // Setting exprColumn makes InitializeExpressionText load this column's stored formula
            // and makes AddExprColumn reconfigure it instead of creating a new one.
            this.exprColumn = column;

            // The checkbox is the inverse of DisplayEmptyForZero: checked means zeros are shown.
            Form.chkDisplayZeroValue.IsChecked = !(column as NumberColumn).DisplayEmptyForZero;
        }

        public ColumnExpressionAction(XWGrid xwGrid, string dataFieldName, string columnName, string express, int digits)
            : this(xwGrid)
        {
            // A custom column must name its data field, because HandleUserColumn uses it to find
            // the column to wrap.
            if (string.IsNullOrEmpty(dataFieldName))
                throw new InvalidExpressionException("对应字段名不能为空！");

            this.isCustomColumn = true;
            // columnName makes InitializeFieldButtons leave out the column's own button.
            this.columnName = columnName;
            this.fieldNameEdit.Text = dataFieldName;
            this.fieldNameEdit.IsReadOnly = true;
            this.exprTextEdit.Text = express;
            // The type and name editors are hidden because the field name is fixed and the digits
            // come from the caller.
            Form.fieldType.IsVisible = false;
            Form.fieldName.IsVisible = false;
            this.dataFieldName = dataFieldName;
            this.DecimalScale = digits;
        }

        public ColumnExpressionAction(ColumnExpressionForm form)
            : base(form)
        {

        }

        public ColumnExpressionAction()
        {

        }

        protected override ColumnExpressionForm CreateForm()
        {
            return GamlReader.LoadForm<ColumnExpressionForm>("IxveRix/UI/ColumnExpression.gaml");
        }

        /// <summary>
        /// Characters handed to the formula box as FilterChars; the XiWa3 set omits &amp;, &lt;,
        /// &gt; and |.
        /// </summary>
        static string ExpressionFilterChars
        {
            get
            {
                string expFilterChars = @"'""\~#$^&<>?|§";
                if (XWClientSettings.UseXiWa3)
                {
                    expFilterChars = @"'""\~#$^?§";
                }
                return expFilterChars;
            }
        }

        internal string ExpressionText
        {
            get { return exprTextEdit.Text; }
        }


        /// <summary>
        /// Converts the box's current text, not the text captured when OK was clicked.
        /// </summary>
        internal string ExpressionEvalableText
        {
            get { return ConvertToEvalable(exprTextEdit.Text); }
        }

        #region init
        public override void Initialize()
        {
            base.Initialize();
            // Order matters: InitializeExpressionText runs last because it selects an index in the
            // type list filled just before it.
            InitializeFieldButtons();
            InitializeFieldNumberTypes();
            InitializeExpressionText();
        }

        void InitializeFieldNumberTypes()
        {
            IHashObjectList fieldTypes = GetFieldTypeList(xwGrid);
            fieldType.DataTextField = STR_NumberTypeName;
            fieldType.DataValueField = STR_NumberType;
            fieldType.DataSource = fieldTypes;
            // An empty list leaves SelectedIndex at -1; otherwise the last type is preselected.
            fieldType.SelectedIndex = fieldTypes.Count-1;
        }

        static IHashObjectList GetFieldTypeList(XWGrid xwGrid)
        {
            IHashObject numberTypeInfos = xwGrid.NumberTypeInfos;
            numberTypeInfos.Remove("billtax");
            IHashObjectList fieldTypes = new HashObjectList();

            IHashObject numberTypeInfo;
            foreach (KeyValuePair<string, object> item in numberTypeInfos)
            {
                numberTypeInfo = item.Value as IHashObject;
                // Types without AllowConfigDisplay are skipped, which is the same filter
                // GetSelectIndex applies, so the indices line up.
                if (!numberTypeInfo.GetValue<bool>("AllowConfigDisplay"))
                    continue;

                // Each entry pairs the type's DisplayName, used as the shown text, with the whole
                // type info object, used as the value.
                IHashObject fieldTypeInfo =
                    new HashObject(
                    new string[] { STR_NumberTypeName, STR_NumberType },
                    new object[] { numberTypeInfo[STR_DisplayName], item.Value });

                fieldTypes.Add(fieldTypeInfo);
            }

            return fieldTypes;
        }


        void InitializeExpressionText()
        {
            exprTextEdit.FilterChars = ExpressionFilterChars;
            // The name may not contain 【 or 】, which wrap captions in formulas, nor $, [ or ],
            // plus the configured extra characters.
            string fieldNameFilterChars = "$[]【】";
            Form.fieldName.FilterChars = fieldNameFilterChars + XWClientSettings.ExpressionNameFilterChars;
            // There is nothing more to load for a new column or for a column with no stored
            // formula.
            if (exprColumn == null)
                return;

            if (!xwGrid.ColumnExpressions.ContainsKey(exprColumn.DataField))
            {
                return;
            }
            this.fieldName = exprColumn.ColumnName;
            this.fieldNameEdit.Text = this.fieldName;
            // The name of an existing expression column cannot be changed.
            this.fieldNameEdit.IsEnabled = false;

            ColumnExpressionInfo columnExpr = xwGrid.ColumnExpressions[exprColumn.DataField];
            if (!string.IsNullOrEmpty(columnExpr.Expression))
            {
                this.expression = columnExpr.Expression;
                // Stored formulas hold data field names, so they are shown with captions instead.
                this.expression = ConvertToReadable(expression);
                exprTextEdit.Text = this.expression;
            }

            if (!string.IsNullOrEmpty(columnExpr.TypeName))
            {
                // When the type name is empty, the selection is left unchanged and keeps the
                // last-type default.
                fieldType.SelectedIndex = GetSelectIndex(xwGrid, columnExpr);
            }
        }

        /// <summary>
        /// Indexes over the AllowConfigDisplay NumberTypeInfos, matching the drop-down; -1 when no
        /// name matches.
        /// </summary>
        private static int GetSelectIndex(XWGrid xwGrid, ColumnExpressionInfo columnExpr)
        {
            // Example: for types A (shown), B (AllowConfigDisplay false) and C (shown), with C
            // matching, i counts only A and C and returns 1.
            IHashObject numberTypeInfos = xwGrid.NumberTypeInfos;
            int i = 0;
            foreach (KeyValuePair<string, object> item in numberTypeInfos)
            {
                if (!((IHashObject)item.Value).GetValue<bool>("AllowConfigDisplay"))
                    continue;
                if (((IHashObject)item.Value)[STR_NumberTypeName].ToString() == columnExpr.TypeName)
                {
                    return i;
                }
                i++;
            }
            return -1;
        }

        void InitializeFieldButtons()
        {
            // Clearing first means that repeated calls do not stack buttons.
            variables.Children.Clear();
            foreach (ColumnInfo columnInfo in columnInfos)
            {
                if ((!XWClientSettings.DisplayFieldWithoutAuthority && !string.IsNullOrEmpty(columnInfo.Column.ReplaceText)) || (!string.IsNullOrEmpty(columnName) && columnInfo.ColumnName == columnName))
                {
                    // 如果该字段不需要显示给用户
                    // 或 是 列名相等的字段(可能来自自定义列的改动) 
                    continue;
                }

                // The button text is the DisplayCaption, so a click inserts the caption that
                // ConvertToEvalable later maps back to its field.
                Button button = new Button();
                button.Text = columnInfo.DisplayCaption;
                button.Tag = columnInfo.Column;
                button.Click += new EventHandler(doInsertClick);
                button.Margin = new System.Windows.Thickness(0, 0, 5, 2);
                variables.Children.Add(button);
            }
        }

        #region ColumnInfos Functions

        List<ColumnInfo> GetColumnInfos(XWGrid xwGrid)
        {
            IList<NumberColumn> varibaleNumberColumns = xwGrid.VaribaleNumberColumns;
            List<ColumnInfo> columnInfos = new List<ColumnInfo>();
            ColumnInfo columnInfo;
            foreach (NumberColumn column in varibaleNumberColumns)
            {
                columnInfo = new ColumnInfo();
                columnInfo.DataField = column.DataField;
                columnInfo.Caption = column.Caption;
                // Each caption is derived against the entries added so far, so duplicate captions
                // get increasing suffixes.
                columnInfo.DisplayCaption = GetDisplayCaption(columnInfos, column.Caption, column.DisplayCaption);
                columnInfo.ColumnName = column.ColumnName;
                columnInfo.Column = column;
                columnInfos.Add(columnInfo);
            }

            return columnInfos;
        }

        private static string GetDisplayCaption(IList<ColumnInfo> list, string caption, string parentCaption)
        {
            // Example: caption "Qty" with parentCaption "Sales.Q1.Qty" becomes "Sales_Q1_Qty"; if
            // one earlier entry has a Caption equal to that, the result is "【Sales_Q1_Qty1】".
            string displayCaption = caption.Trim();
            int count = 0;
            if (!string.IsNullOrEmpty(parentCaption) && parentCaption.IndexOf('.') != -1)
            {
                displayCaption = string.Format("{0}_{1}", parentCaption.Substring(0, parentCaption.LastIndexOf('.')).Replace('.', '_'), displayCaption);
            }
            foreach (ColumnInfo item in list)
            {
                // The count compares each earlier entry's raw Caption, not its DisplayCaption.
                if (item.Caption.Equals(displayCaption))
                {
                    count++;
                }
            }
            if (count > 0)
            {
                displayCaption += count.ToString();
            }
            return string.Format("【{0}】", displayCaption);
        }

        #endregion ColumnInfos Functions

        void DoInsert(string text, Column column)
        {
            // Example: with text "a+b", caret 2 and caption "【Qty】", the result is "a+【Qty】b" with
            // the caret at 7; a caret at or past the end appends instead.
            string orig = exprTextEdit.Text;
            int i = exprTextEdit.SelectionStart;
            if (i >= orig.Length)
                orig += text;
            else
                orig = string.Format("{0}{1}{2}", orig.Substring(0, i), text, orig.Substring(i));
            exprTextEdit.Text = orig;
            exprTextEdit.Focus();
            exprTextEdit.SelectionStart = i + text.Length;
            exprTextEdit.SelectionLength = 0;
        }

        string ConvertToReadable(string exprText)
        {
            // Longest data field first, so a field like amt2 is replaced before amt, which would
            // otherwise match inside it and leave a stray 2 after the caption.
            columnInfos.Sort(new DataFieldComparer());
            foreach (ColumnInfo column in columnInfos)
            {
                exprText = exprText.Replace(column.DataField.Trim(), column.DisplayCaption);
            }
            return exprText;
        }

        string ConvertToEvalable(string expression)
        {
            // No sort is needed here, because the 【】 around each caption keep 【Qty】 from matching
            // inside 【Qty1】.
            foreach (ColumnInfo column in columnInfos)
            {
                expression = expression.Replace(column.DisplayCaption, column.DataField);
            }
            return expression;
        }

        string GetReplaceText(string expression)
        {
            // Returns the first non-empty ReplaceText among the referenced known fields, or an
            // empty string; AddExprColumn passes the result to SetReplaceText.
            IList<string> fields = XWGridColumnExpression.GetFields(expression);
            foreach (string field in fields)
            {
                ColumnInfo columnInfo = GetColumnInfo(columnInfos, field);
                if (columnInfo != null)
                {
                    if(!String.IsNullOrEmpty(columnInfo.Column.ReplaceText))
                        return columnInfo.Column.ReplaceText;
                }
            }
            return "";
        }

        #endregion init

        #region action

        /// <summary>
        /// State captured at OK: expression ends up holding the evalable formula and fieldName the
        /// typed name, and both feed ConfigExprColumn and InitExpressionColumn.
        /// </summary>
        string expression, fieldName;
        Column exprColumn;
        /// <summary>
        /// Set only by the custom-column constructor; a non-empty dataFieldName switches on
        /// HandleUserColumn.
        /// </summary>
        string dataFieldName, columnName;
        bool isCustomColumn;

        DropDownEdit fieldType;
        TextEdit fieldNameEdit;
        MemoEdit exprTextEdit;
        WrapPanel variables;

        internal void OkClick(object sender, EventArgs e)
        {
            expression = exprTextEdit.Text;
            fieldName = fieldNameEdit.Text;
            // Validation runs on the raw text, and only then is the formula converted to data
            // field names for checking and storage.
            CheckInput();

            expression = ConvertToEvalable(expression);

            CheckExpression(expression);

            //包装列增加用户列
            HandleUserColumn();

            // The paged, non-XiWa3 path returns before the column exists; AddExprColumn and DoOk
            // run later in the server callback.
            if (xwGrid.HasPager && !XWClientSettings.UseXiWa3)
            {
                //calc the expression on server;
                //if it is valid, the the column will be added on the for ok click
                CheckPagerExpression();
            }
            else
            {
                XWGridColumnExpression columnExpr = new XWGridColumnExpression(expression);

                AddExprColumn();

                Form.DoOk();
            }
        }

        //增加包装列
        void HandleUserColumn()
        {
            // Only the custom-column path sets dataFieldName.
            if (string.IsNullOrEmpty(dataFieldName))
                return;

            Column columnInfo = xwGrid.FindColumn(dataFieldName);
            // Falls back to the selected column when no column has that data field.
            if (columnInfo == null)
                columnInfo = xwGrid.SelectedColumn;

            //增加包装列XWExpressionNumberColumn
            XWExpressionNumberColumn xwNumberColumn = new XWExpressionNumberColumn();
            xwNumberColumn.Caption = columnInfo.Caption;
            xwNumberColumn.Name = columnInfo.Name;
            xwNumberColumn.DataField = columnInfo.DataField;
            xwNumberColumn.OwningGrid = xwGrid;
            xwNumberColumn.Parent = columnInfo.Parent;
            // Uses the current box text converted to field names, which is the same formula
            // OkClick has just checked.
            xwNumberColumn.Expression = this.ExpressionEvalableText;
            xwNumberColumn.Index = columnInfo.Index;
            xwNumberColumn.TypeName = columnInfo.DataField;
            xwNumberColumn.GetCellValue += new EventHandler<ColumnGetCellValueEventArgs>(xwGrid._DoGetCellValue);
            xwGrid.SelectedColumn = xwNumberColumn;
            // With exprColumn set, AddExprColumn configures this wrapper instead of creating a new
            // column.
            this.exprColumn = xwNumberColumn;
        }

        void CheckExpression(string exprText)
        {
            // The grid-level check runs first; then every field the formula names must be a known
            // variable number column.
            XWGridColumnExpression.CheckExpression(xwGrid, exprText);

            IList<string> fields = XWGridColumnExpression.GetFields(exprText);
            foreach (string field in fields)
            {
                if (!CheckExists(columnInfos, field))
                {
                    // The error message shows the missing field as its caption.
                    throw new AbortException(string.Format("公式错误：字段“{0}”不存在，请确认。", ConvertToReadable(field)));
                }
            }
        }

        bool CheckExists(List<ColumnInfo> columnInfos, string fieldName)
        {
            if (GetColumnInfo(columnInfos, fieldName) != null)
            {
                return true;
            }
            return false;
        }

        ColumnInfo GetColumnInfo(List<ColumnInfo> columnInfos, string fieldName)
        {
            foreach (ColumnInfo column in columnInfos)
            {
                // The match is ordinal and case-insensitive, and the first match wins.
                if (string.Compare(column.DataField, fieldName, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    return column;
                }
            }
            return null;
        }

        void CheckInput()
        {
            if (string.IsNullOrWhiteSpace(expression))
                throw new AbortException("没有录入公式！");

            if (string.IsNullOrWhiteSpace(fieldName))
                throw new AbortException("没有录入字段名！");

            // Example: "123" is rejected and "12a" passes; an all-whitespace name was already
            // rejected above, so the loop always sees at least one character.
            bool isNumber = true;
            foreach (char ch in fieldName)
            {
                if (!char.IsNumber(ch))
                {
                    isNumber = false;
                    break;
                }
            }
            if (isNumber)
            {
                throw new AbortException("字段名不能使用全数字！");
            }

            if (fieldName.IndexOf('%') != -1
                || fieldName.IndexOf('(') != -1
                || fieldName.IndexOf(')') != -1)
            {
                throw new AbortException("字段名称，不能包含特殊符号，如括号，百分号等！");
            }

            // Only a brand-new, non-custom column has its name passed to xwGrid.ExistsColumn.
            if (exprColumn == null && !isCustomColumn)
                xwGrid.ExistsColumn(fieldName, true);
        }

        /// <summary>
        /// -1 keeps the number type's Digits; any other value replaces them in AddExprColumn.
        /// </summary>
        int DecimalScale = -1;

        void ConfigExprColumn()
        {
            string typeName = ((HashObject)fieldType.Value)[STR_NumberTypeName].ToString();
            // AllowSummary defaults to true when the type does not set it.
            bool allowSummary = ((HashObject)fieldType.Value).GetValue<bool>("AllowSummary", true);
            // The entry is keyed by fieldName, replacing any earlier one; InitExpressionColumn
            // gives new columns that same DataField, so InitializeExpressionText finds the entry
            // again on edit.
            xwGrid.ColumnExpressions[fieldName] =
                new ColumnExpressionInfo(fieldName, expression, typeName, allowSummary, !Form.chkDisplayZeroValue.IsChecked);
        }

        void AddExprColumn()
        {
            ConfigExprColumn();

            HashObject item = (HashObject)fieldType.Items[fieldType.SelectedIndex].Value;
            // Example: Digits 2 with DecimalScale -1 gives 2 decimals and NumberType.Double, while
            // DecimalScale 0 gives 0 and NumberType.Int.
            int digits = item.GetValue<int>("Digits");
            if (DecimalScale != -1)
                digits = DecimalScale;

            bool isMoney = item.GetValue<bool>("IsMoney");
            string numberTypeName = item.GetValue<string>(STR_NumberTypeName);
            XWNumberFormat numberFormat = item.GetValue<XWNumberFormat>("NumberFormat");
            // When enabled, the grid-wide default format overrides the type's own format.
            if (xwGrid.UseDefaultNumberFormat)
                numberFormat = xwGrid.DefaultNumberFormat;

            // customDt collects the format settings that are passed to SaveNumberFormat.
            IHashObject customDt = new HashObject();
            customDt.Add("NumberFormat", numberFormat);
            customDt.Add("Digits", digits);
            customDt.Add("DataField", fieldName);
            customDt.Add("DisplayEmptyForZero", !Form.chkDisplayZeroValue.IsChecked);

            // exprColumn is null only for a brand-new column; edits and the custom wrapper reuse
            // their existing column.
            if (exprColumn == null)
            {
                InitExpressionColumn(numberFormat);
            }

            XWNumberColumn numberColumn = ((XWNumberColumn)exprColumn);

            if (digits == 0)
                numberColumn.NumberType = NumberType.Int;
            else
                numberColumn.NumberType = NumberType.Double;

            //是否允许全局合计
            numberColumn.AllowSummary = numberColumn.ReportShowFooter = item.GetValue<bool>("AllowSummary", true);
            numberColumn.TypeName = numberTypeName;
            numberColumn.DecimalScale = digits;

            exprColumn.SetReplaceText(GetReplaceText(expression), xwGrid.HasPager);

            numberColumn.IsMoney = isMoney;
            numberColumn.NumberFormat = numberFormat;
            numberColumn.DisplayEmptyForZero = !Form.chkDisplayZeroValue.IsChecked;

            numberColumn.SaveNumberFormat(customDt);
            bool excludeFromCalc = false;
            // A paged grid hands its updated expressions to the pager, while a grid without one
            // computes this column's summary itself; that choice is passed on as excludeFromCalc.
            if (xwGrid.HasPager)
            {
                xwGrid.PagerUpdateExpressions();
            }
            else
            {
                excludeFromCalc = true;
                xwGrid.CalcVirtualColumnSummary(exprColumn);
            }
            xwGrid.ConfigNumbeColumnFormat(exprColumn, numberFormat, digits, excludeFromCalc);
        }

        private void InitExpressionColumn(XWNumberFormat numberFormat)
        {
            if (exprColumn == null)
            {
                exprColumn = new XWNumberColumn();
                // The data field, caption and column name all take the typed field name, which is
                // also the ColumnExpressions key.
                exprColumn.DataField = this.fieldName;
                exprColumn.Caption = this.fieldName;
                exprColumn.DesignCaption = this.fieldName;
                exprColumn.ColumnName = this.fieldName;
                //没有直接给Visible赋值,为了保证通过“修改公式”是同样的效果
                exprColumn.DesignVisible = true;
                exprColumn.IsReadOnly = true;
                exprColumn.IsEnabled = xwGrid.IsEnabled;
                (exprColumn as XWNumberColumn).NumberFormat = numberFormat;
                xwGrid.NotifyColumnReordered();
                // The new column is inserted right after whichever column is currently selected.
                xwGrid.AddColumnAfter(exprColumn, xwGrid.SelectedColumn);
                // Cell values come from _DoGetCellValue only on grids without a pager.
                if (!xwGrid.HasPager)
                    (exprColumn as XWNumberColumn).GetCellValue += new EventHandler<ColumnGetCellValueEventArgs>(xwGrid._DoGetCellValue);
                // Called last, after every property above is set.
                exprColumn.InternalInitialize();
            }
        }

        #endregion action

        internal void doInsertClick(object sender, System.EventArgs e)
        {
            Button sourceButton = sender as Button;
            Column column = (Column)(sourceButton.Tag);
            DoInsert(sourceButton.Text, column);
        }

        void CheckPagerExpression()
        {

            if (XWClientSettings.UseXiWa3)
                return;

            // Memory pagers are validated by pager ID and formula; others also send a sample row,
            // which is the first data row or an empty HashObject when there is none.
            if (xwGrid.Pager.IsMemoryPager)
            {
                Service.CheckExprValid(xwGrid.Pager.ID, expression, expression,
                    new WebServiceSucceedEventHandler<bool>(
                        delegate(bool valid)
                        {

                            // An invalid result throws inside the callback, so AddExprColumn and
                            // DoOk are skipped.
                            if (!valid)
                                throw new AbortException("公式语法错！");

                            AddExprColumn();

                            Form.DoOk();
                        }));
            }
            else
            {
                System.Collections.IList data = xwGrid.DataSource;
                IHashObject row;
                if (data == null || data.Count == 0)
                    row = new HashObject();
                else
                    row = (IHashObject)data[0];

                Service.CheckSpExprValid(xwGrid.Pager.ID, expression, expression, row,
                    new WebServiceSucceedEventHandler<bool>(
                        delegate(bool valid)
                        {

                            if (!valid)
                                throw new AbortException("公式语法错！");

                            AddExprColumn();
                            Form.DoOk();
                        }));
            }
        }

        #region 各种类对象
        /// <summary>
        /// One per variable number column, pairing the column with the caption shown in formulas.
        /// </summary>
        public class ColumnInfo
        {
            public string ColumnName;
            public string DataField;
            public string Caption;
            public string DisplayCaption;
            public NumberColumn Column;
            public bool DesignVisible;
        }

        public class DataFieldComparer : IComparer<ColumnInfo>
        {
            public int Compare(ColumnInfo Column1, ColumnInfo Column2)
            {
                // Sorts in descending order of DataField length, so a longer field comes first.
                return Column2.DataField.Length - Column1.DataField.Length;
            }
        }

        public class DisplayCaptionComparer : IComparer<ColumnInfo>
        {
            public int Compare(ColumnInfo Column1, ColumnInfo Column2)
            {
                return Column2.DisplayCaption.Length - Column1.DisplayCaption.Length;
            }
        }
        #endregion 各种类对象

        internal void DoExpression(object sender, EventArgs e)
        {
            // Static help text for the formula syntax, shown as-is in a message box.
            string msg = @"逻辑函数
  IF(b, x, y)
    如果b为真，返回x，否则返回y
     例如： 公司根据回款的金额给职员进行现金奖励
           规则为：
           回款金额大于10万，奖励百分之二
           回款金额小于10万，奖励百分之一

           if(【销售回款】>100000, 【销售回款】*0.02, 【销售回款】*0.01) 

逻辑运算操作符
  AND 与关系
  OR 或关系
  NOT 取反

数学函数
  TRUNC(X: Double) 把一个浮点数转换为整数
  ROUND(X: Double) 把一个浮点数转换为最接近的整数
  ABS(X) 返回一个数的绝对值
  FRAC(X) 返回一个浮点数的小数部份
  SQRT(X) 返回一个数的平方根
  POWER(X,n) 返回一个数的n次幂

业务函数
  SUM 返回一列的合计
  MIN 返回一列的最小值
  MAX 返回一列的最大值
  COUNT 返回总个数
  AVERAGE 返回一列的平均值
";

            MessageBox.Show(msg);
        }

        internal void DoKeyPress(object sender, KeyPressEventArgs e)
        {
            // Commas are blocked in the field-name box.
            e.Handled = e.Char == ',';
        }
    }
}
